using UnityEngine;
using UnityEngine.UI;

namespace dorteria.sr.maptool
{
    /// <summary>The map tool's screen: its top menu's save and play buttons work once the designer is logged in.</summary>
    public class MapToolManager : MonoSingleton<MapToolManager>
    {
        /// <summary>The map tool's top menu.</summary>
        public class TopMenu : MonoBehaviour
        {
            public Button ButtonSave;
            public Button ButtonPlay;

            public void RefreshSaveAndPlayButtonInteractive()
            {
                bool loggedIn = MonoSingleton<FacebookManager>.Instance.IsLogin;
                ButtonSave.interactable = loggedIn;
                ButtonPlay.interactable = loggedIn;
            }
        }

        public TopMenu topMenu;
    }
}
