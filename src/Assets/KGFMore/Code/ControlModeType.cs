// stored as int in DBVars.CtrlMode
public enum ControlModeType
{
	TILT,
	VR_ARCADE,
	VR_REALISTIC
}
