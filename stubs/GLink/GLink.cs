// Stand-in for the Naver community (cafe) SDK's GLink class (the SDK can't be had here): the calls
// are accepted and kept; the SDK's screens are never shown here and nothing leaves the machine.
using UnityEngine;

/// <summary>
/// The in-game community (Naver cafe). On a device it shows the cafe's own screens over the game;
/// here none is shown (the project registers no SDK listener, so nothing waits for a screen to
/// close). The settings and the last screen asked for are kept and can be read.
/// </summary>
public sealed class GLink
{
	#region Fields

	static GLink instance;

	#endregion

	#region Instance

	/// <summary>The one SDK instance.</summary>
	public static GLink sharedInstance()
	{
		if (instance == null)
			instance = new GLink();
		return instance;
	}

	#endregion

	#region Properties

	/// <summary>Stand-in only: the cafe channel set by setChannelCode ("ko", "en"...).</summary>
	public string ChannelCode { get; private set; }

	/// <summary>Stand-in only: whether the widget stays once the SDK's screens close.</summary>
	public bool ShowWidgetWhenUnloadSDK { get; private set; }

	/// <summary>Stand-in only: whether the widget starts on the left edge.</summary>
	public bool WidgetStartsLeft { get; private set; }

	/// <summary>Stand-in only: the widget's starting height, in percent of the screen.</summary>
	public int WidgetHeightPercentage { get; private set; }

	/// <summary>Stand-in only: true once startWidget was called.</summary>
	public bool WidgetStarted { get; private set; }

	/// <summary>Stand-in only: how many times the cafe home was asked for.</summary>
	public int HomeRequests { get; private set; }

	#endregion

	#region Settings

	public void setChannelCode(string channelCode)
	{
		ChannelCode = channelCode;
	}

	public void setShowWidgetWhenUnloadSDK(bool useWidget)
	{
		ShowWidgetWhenUnloadSDK = useWidget;
	}

	public void setWidgetStartPosition(bool isLeft, int heightPercentage)
	{
		WidgetStartsLeft = isLeft;
		WidgetHeightPercentage = heightPercentage;
	}

	#endregion

	#region Screens

	/// <summary>Opens the cafe's home screen: counted, not shown.</summary>
	public void executeHome()
	{
		HomeRequests++;
		Debug.Log("GLink: cafe home asked for (channel " + ChannelCode + "); the cafe is not shown here");
	}

	/// <summary>Shows the floating cafe widget: recorded, not shown.</summary>
	public void startWidget()
	{
		WidgetStarted = true;
	}

	#endregion
}
