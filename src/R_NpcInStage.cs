/*
 * Pairs an NPC status with the number its stage assigned it.
 */
using UnityEngine;

public class R_NpcInStage
{
    public int              npcNumInStage;
    public R_NpcStatus      npcStatus;
    public R_NpcInStage()
    {
    }
}
