namespace ox.SpeedyMatrix.EasyAccess.My
{
	[global::Microsoft.VisualBasic.HideModuleName()]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	internal sealed class MySettingsProperty
	{
		[global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
		internal static global::ox.SpeedyMatrix.EasyAccess.My.MySettings Settings
		{
			
			get
			{
				return global::ox.SpeedyMatrix.EasyAccess.My.MySettings.Default;
			}

		}

	}
}
