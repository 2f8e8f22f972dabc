/*
 * Holds an ID number and a type string for the object it is attached to.
 */
using UnityEngine;

public class DBField : MonoBehaviour
{
    public int ID;
    public string type;
}
