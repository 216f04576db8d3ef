// Stand-in for the in-app billing plugin (EclipseLibManager). Not the real library: it never takes a
// payment, so no purchase ever completes from it; every purchase attempt ends unpaid.
using UnityEngine;

public class EclipseLibManager
{
	static EclipseLibManager instance;

	public string payload;

	public static EclipseLibManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EclipseLibManager();
			}
			return instance;
		}
	}

	public void InAppInit(int userId, bool isTest)
	{
	}

	public void setPayload(string payload)
	{
		this.payload = payload;
	}

	/// <summary>Always unpaid: reports the purchase as not completed and grants nothing.</summary>
	public void startInAppBuyItem()
	{
		Debug.Log("[Billing] purchase not completed (stand-in, unpaid): " + payload);
	}
}
