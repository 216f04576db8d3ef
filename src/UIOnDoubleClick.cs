using UnityEngine;
using System.Collections.Generic;

// NGUI's UIButtonNotification.cs를 참고하여 UIOnDoubleClick.cs 를 작성 
// **** click만 callback가능 ( press, drag, hover MethodCall 삭제 )
public class UIOnDoubleClick : MonoBehaviour {
	public List<EventDelegate>	onDoubleClick = new List<EventDelegate>();
	
	/// <summary>
	/// Runs every delegate in the list when NGUI sends a double-click.
	/// </summary>
	private void OnDoubleClick ()
	{
		EventDelegate.Execute(onDoubleClick);
	}
}
