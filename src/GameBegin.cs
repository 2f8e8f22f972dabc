/*
 * On click, starts level mode at the level index held by the parent's SetGuankaDes.
 */
using UnityEngine;

public class GameBegin:MonoBehaviour
{
    public void OnClick()
    {
        PlayerDB.Ins.selectedMode = GameMode.Pass;
        PlayerDB.LoadGuanKa(transform.parent.GetComponent<SetGuankaDes>().currentIndex);
    }
}
