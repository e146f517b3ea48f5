using UnityEngine;

// Token: 0x0200040B RID: 1035
public class DeclineJoin : MonoBehaviour
{
	// Token: 0x0600233E RID: 9022 RVA: 0x000FB4D1 File Offset: 0x000F96D1
	private void OnClick()
	{
		// Clicks are ignored when no parent panel is assigned.
		if (this.ParentPanel)
		{
			// Passes the stored player id along with a null second argument.
			this.ParentPanel.DeclineJoin(this.PlayerId, null);
		}
	}

	// Token: 0x04001837 RID: 6199
	public BaseTribePanel ParentPanel;

	// Token: 0x04001838 RID: 6200
	public string PlayerId;
}
