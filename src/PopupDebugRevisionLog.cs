/*
 * Shows the "Revision Log" popup: after base setup, it fills the description with the current
 * revision from BuildNumber, then the text of the revision_log resource, when that resource loads.
 */
using System.Text;
using UnityEngine;

public class PopupDebugRevisionLog : PopupCombination
{
	public PopupDebugRevisionLog()
	{
	}

	public override void Start()
	{
		this.strTitle = "Revision Log";
		base.Start();
		// If the asset is missing, the description text is left unchanged.
		TextAsset textAsset = Resources.Load<TextAsset>("revision_log");
		if (textAsset != null)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(textAsset.text);
			string revision = BuildNumber.GetSVNRevision();
			this.TextDesc.text = string.Concat(new object[]
			{
				"Current Version : ",
				revision,
				"\n",
				Encoding.UTF8.GetString(bytes)
			});
		}
	}
}
