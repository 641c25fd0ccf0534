/*
 * Opens an app's store page by id through an Android Java object made in Awake; in the editor,
 * Awake and the open call both do nothing.
 */
using UnityEngine;

public class AppstoreHandler : MonoSingleton<AppstoreHandler> 
{

    private static AndroidJavaObject jo;

	void Awake()
    {
    
        if(!Application.isEditor)
        {
            jo = new AndroidJavaObject("com.purplelilgirl.nativeappstore.NativeAppstore");
        }

        //should only call this once per app run
	}

    public void openAppInStore(string appID)
    {

        if(!Application.isEditor)
        {
            jo.Call("OpenInAppStore","market://details?id="+appID);
        }

    }

    public void appstoreClosed()
    {

    }
}
