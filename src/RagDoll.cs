/*
 * When the hit transform's name maps to the head in MonsterUtil.bodyDic and a head renderer is
 * set, hides that mesh and spawns a pooled blood effect parented to the hit part; hits on other
 * parts do nothing.
 */
using UnityEngine;

public class RagDoll : MonoBehaviour
{
    public SkinnedMeshRenderer head;
    public SkinnedMeshRenderer LHand;
    public SkinnedMeshRenderer RHand;
    public SkinnedMeshRenderer Body;
   
    public void Create(Transform pos)
    {
        BodyPos value;
        if (MonsterUtil.bodyDic.TryGetValue(pos.name, out value) && value == BodyPos.Head && head)
        {
            head.enabled = false;
            MemPool.ins.Create("blood", pos.localPosition, pos.localRotation, pos.localScale, pos);
        }
    }
}
