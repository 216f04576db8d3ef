/*
 * Base behaviour for pooled objects. On disable it stops coroutines, runs the overridable Clear
 * and resets execProc. The helpers recycle children by tag, recycle or destroy a component's
 * object, and compute the main camera's view rectangle in world space.
 */
using UnityEngine;



public class RecycleObject : MonoBehaviour 
{
	protected Rect gameView;
	protected bool isInit = false;
	protected bool execProc = false;
	protected Vector2 boxColliderSize = Vector2.zero;

    protected virtual void OnEnable() {
	}
	void OnDestroy () 	{
	}

	protected virtual void OnDisable()  
	{
		StopAllCoroutines();
		// Coroutines stop before Clear, so subclasses reset their state with nothing still
		// running.
		Clear();
		
		execProc = false; 
	}

    public virtual void Clear()
    {
	}

	protected void childRecycle( Transform _parent, string tagName )
	{
		// Only direct children are tested; deeper descendants are not.
		for ( int i = 0; i < _parent.childCount; i++ )
		{
			Transform childTransform = _parent.GetChild( i );
			recycleObjectWithTag( childTransform, tagName );
		}
	}
	
	protected void recycleObjectWithTag( Component _component, string tagName )
	{
		if( !_component.CompareTag(tagName) )
			return;
		
		_component.Recycle();
	}
	
	protected void recycleObject( Component _component )
	{
		// The object goes back to the pool if it carries a RecycleObject; otherwise it is
		// destroyed.
		RecycleObject recycleObject = _component.GetComponent<RecycleObject>();
		if ( recycleObject != null )
		{
			recycleObject.Recycle();
		}
		else
		{
			Destroy( _component.gameObject );
		}
	}
	
	public Rect getCameraView()
	{
		tk2dCamera tk2dCam = Camera.main.GetComponent<tk2dCamera>();
		
		Rect cameraView = new Rect();
		// The screen extents are shifted by the camera's position. Example: extents (-5,-3,10,6)
		// with the camera at (20,0) give (15,-3,10,6).
		cameraView = tk2dCam.ScreenExtents;
		
		cameraView.x += tk2dCam.transform.position.x;
		cameraView.y += tk2dCam.transform.position.y;
		
		return cameraView;
	}
}
