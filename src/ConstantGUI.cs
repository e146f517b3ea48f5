/// <summary>
/// Resource paths and text keys of the GUI.
/// </summary>
public static class ConstantGUI
{
	/// <summary>
	/// Folder of the GUI prefabs under Resources.
	/// </summary>
	public const string BASE_PATH_PREFABS = "GUI/";
	public const string PRF_SELECT_ACCOUNT_DIALOG = "SelectAccountDialog";

	public const string LABEL_ACCEPT = "LABEL_ACCEPT";
	public const string LABEL_CANCEL = "LABEL_CANCEL";
}
