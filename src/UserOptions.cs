using System;

/// <summary>
/// The player's settings, saved under the Easy Save key "Ayarlar". GameSettings.defaultOptions
/// holds the first-launch values set in the inspector. currentCamInd is a CamMode as a number and
/// orgScreenSize the screen width and height of the first launch.
/// </summary>
[Serializable]
public class UserOptions
{
	public bool music = true;
	public bool soundFx = true;
	public bool uiSound = true;
	public float volume = 1f;
	public string language = "English";
	public bool gameservices = true;
	public GraphicQuality graphicQuality = GraphicQuality.NORMAL;
	public ScreenResolution resolution = ScreenResolution.FULL;
	public bool dof;
	public bool colorFx;
	public bool assist;
	public ControlType ctrlType = ControlType.Easy;
	public Control ctrl = Control.SemiAuto;
	public float steeringSens = 0.5f;
	public float tiltSens = 0.5f;
	public int currentCamInd;
	public bool everyplayRecording;
	public bool everyplayMic;
	public bool everyplayCam;
	public int[] orgScreenSize = new int[2];

	public UserOptions()
	{
	}

	/// <summary>
	/// Copies every setting of _options; the screen size array is copied, not shared.
	/// </summary>
	public void Clone(UserOptions _options)
	{
		music = _options.music;
		soundFx = _options.soundFx;
		uiSound = _options.uiSound;
		volume = _options.volume;
		language = _options.language;
		gameservices = _options.gameservices;
		graphicQuality = _options.graphicQuality;
		resolution = _options.resolution;
		dof = _options.dof;
		colorFx = _options.colorFx;
		assist = _options.assist;
		ctrlType = _options.ctrlType;
		ctrl = _options.ctrl;
		steeringSens = _options.steeringSens;
		tiltSens = _options.tiltSens;
		currentCamInd = _options.currentCamInd;
		everyplayRecording = _options.everyplayRecording;
		everyplayMic = _options.everyplayMic;
		everyplayCam = _options.everyplayCam;
		orgScreenSize = _options.orgScreenSize == null ? null : (int[])_options.orgScreenSize.Clone();
	}

	/// <summary>
	/// Steering by tilting the device is on only in the TiltAuto control.
	/// </summary>
	public bool TiltActive()
	{
		return ctrl == Control.TiltAuto;
	}
}
