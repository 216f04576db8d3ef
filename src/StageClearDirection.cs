using UnityEngine;

/// <summary>
/// Stage clear animation: its children stay hidden until directionStart shows them.
/// </summary>
public class StageClearDirection : MonoBehaviour
{
	public void directionStart()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		Animation anim = GetComponent<Animation>();
		if(anim != null)
		{
			anim.Play();
		}
	}
}
