// stored as int in DBVars.CtrlMode (DatabaseHelper.GetInitialControlMode: 0, the VR mode of the settings' Arcade button)
public enum ControlModeType
{
	VR_ARCADE,
	VR_REALISTIC,
	TILT
}
