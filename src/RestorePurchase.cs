using UnityEngine;

public class RestorePurchase : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Destroy (gameObject);
	}

	public void OnClickRestore ()
	{
	}
}
