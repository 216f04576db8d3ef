using UnityEngine;

/// <summary>
/// Pooled NPC beam, spawned by npcBulletPoolManager.R_BeamInstantiate.
/// </summary>
public class R_BulletBeam : RecycleObject
{
}
