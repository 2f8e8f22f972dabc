/*
 * Empty subclass of BaseView; it adds no members of its own.
 */
using UnityEngine;

public class VRView : BaseView
{
}
