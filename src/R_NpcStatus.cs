using UnityEngine;

/// <summary>
/// A pooled NPC of the stage. It registers with the Stage while active, loses hp by Hurt and,
/// killed, counts into the play's score and the kill quests and goes back to its pool. With a
/// lifeTime it leaves the stage after that many seconds.
/// </summary>
public class R_NpcStatus : RecycleObject
{
	public float maxHp = 1;
	public float lifeTime = 0;
	[HideInInspector]public float hp;
	[HideInInspector]public bool isDead = false;

	Stage stage;
	int npcNumInStage = -1;
	float aliveTime = 0;

	protected override void OnEnable()
	{
		base.OnEnable();
		hp = maxHp;
		isDead = false;
		aliveTime = 0;
		GameObject obj = GameObject.FindWithTag(c_gameTag.Stage);
		stage = obj != null ? obj.GetComponent<Stage>() : null;
		if(stage != null)
		{
			npcNumInStage = stage.R_registNpc(this);
		}
	}

	protected override void OnDisable()
	{
		if(stage != null && npcNumInStage >= 0)
		{
			stage.R_OutNpc(npcNumInStage);
		}
		npcNumInStage = -1;
		base.OnDisable();
	}

	public void Hurt(float damage)
	{
		if(isDead)
		{
			return;
		}
		hp -= damage;
		if(hp <= 0)
		{
			isDead = true;
			ScoreManager.AddOnePlayDataScore();
			if(Recorder.In != null)
			{
				Recorder.In.Kill();
			}
		}
	}

	// Leaving is done after the frame's damage, so a stage walking its NPC list loses none.
	void LateUpdate()
	{
		aliveTime += Time.deltaTime;
		if(isDead || (lifeTime > 0 && aliveTime >= lifeTime))
		{
			this.Recycle();
		}
	}
}
