/*
 * Static properties that persist game settings through DB, each under its own DBVars key, with no
 * state held in the class itself. Each getter reads the stored value, and each setter writes it
 * back. The Volume and VolumeMusic setters also push the new value to live audio so the change
 * takes effect at once. ControlMode is stored as its underlying int.
 */
using UnityEngine;

public class GUIMySettings
{
    /// <summary>
    /// The setter only stores the value and applies nothing to the engine, unlike the volume
    /// setters.
    /// </summary>
    public static int Quality
    {
        get
        {
            return DB.GetInt(DBVars.Quality);
        }
        set
        {
            DB.SetInt(DBVars.Quality, value);
        }
    }

    public static float Volume
    {
        get
        {
            return DB.GetFloat(DBVars.VolumeGeneral);
        }
        set
        {
            DB.SetFloat(DBVars.VolumeGeneral, value);
            // Reading Volume does not touch the listener, so the listener changes only when this
            // setter runs.
            AudioListener.volume = value;
        }
    }

    public static float VolumeMusic
    {
        get
        {
            return DB.GetFloat(DBVars.VolumeMusic);
        }
        set
        {
            DB.SetFloat(DBVars.VolumeMusic, value);
            // The DB write happens before MusicPlayer.Instance is accessed, so the value is stored
            // even if that access fails.
            MusicPlayer.Instance.Volume = value;
        }
    }

    public static bool IsShadowsEnabled
    {
        get
        {
            return DB.GetBool(DBVars.IsShadowsEnabled);
        }
        set
        {
            DB.SetBool(DBVars.IsShadowsEnabled, value);
        }
    }

    public static float TiltSensitivity
    {
        get
        {
            return DB.GetFloat(DBVars.CtrlTiltSensitivity);
        }
        set
        {
            DB.SetFloat(DBVars.CtrlTiltSensitivity, value);
        }
    }

    public static float JoystickControlSize
    {
        get
        {
            return DB.GetFloat(DBVars.CtrlSizeJoystick);
        }
        set
        {
            DB.SetFloat(DBVars.CtrlSizeJoystick, value);
        }
    }

    public static float ButtonControlSize
    {
        get
        {
            return DB.GetFloat(DBVars.CtrlSizeButtons);
        }
        set
        {
            DB.SetFloat(DBVars.CtrlSizeButtons, value);
        }
    }

    public static bool IsButtonControlOnRight
    {
        get
        {
            return DB.GetBool(DBVars.CtrlIsButtonsRight);
        }
        set
        {
            DB.SetBool(DBVars.CtrlIsButtonsRight, value);
        }
    }

    public static bool IsButtonControlSimple
    {
        get
        {
            return DB.GetBool(DBVars.CtrlIsButtonsSimple);
        }
        set
        {
            DB.SetBool(DBVars.CtrlIsButtonsSimple, value);
        }
    }

    public static bool IsJoystickControlOnRight
    {
        get
        {
            return DB.GetBool(DBVars.CtrlIsJoystickRight);
        }
        set
        {
            DB.SetBool(DBVars.CtrlIsJoystickRight, value);
        }
    }

    public static ControlModeType ControlMode
    {
        get
        {
            // The cast has no range check, so any stored int comes back as a ControlModeType even
            // if no named member has that value.
            return (ControlModeType)DB.GetInt(DBVars.CtrlMode);
        }
        set
        {
            // The enum's numeric value is persisted, so renumbering ControlModeType members
            // changes the meaning of saved settings.
            DB.SetInt(DBVars.CtrlMode, (int)value);
        }
    }
}
