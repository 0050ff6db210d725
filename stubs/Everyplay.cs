// Stand-in for the Everyplay SDK (screen recording and face camera), as MyEveryplayHUD calls it: a present
// recorder. It is ready (ReadyForRecording(true) reaches each handler as it subscribes), grants the face camera
// permission on request, Start/StopRecording raise RecordingStarted/RecordingStopped and IsRecording follows, a
// face camera session runs once started until stopped; PlayLastRecording, ShowSharingModal and Show print what
// they would show; the face camera preview settings are accepted and ignored.
using UnityEngine;

public static class Everyplay
{
    public enum FaceCamPreviewOrigin { TopLeft, TopRight, BottomLeft, BottomRight }

    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void FaceCamRecordingPermissionDelegate(bool granted);

    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;
    public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;

    static ReadyForRecordingDelegate readyForRecording;
    static bool recording;
    static bool faceCamSession;

    public static event ReadyForRecordingDelegate ReadyForRecording
    {
        add
        {
            readyForRecording += value;
            if (value != null)
            {
                value(true);
            }
        }
        remove
        {
            readyForRecording -= value;
        }
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static void StartRecording()
    {
        if (recording)
        {
            return;
        }
        recording = true;
        Debug.Log("Everyplay: recording started");
        if (RecordingStarted != null)
        {
            RecordingStarted();
        }
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            return;
        }
        recording = false;
        Debug.Log("Everyplay: recording stopped");
        if (RecordingStopped != null)
        {
            RecordingStopped();
        }
    }

    public static void PlayLastRecording()
    {
        Debug.Log("Everyplay: playing the last recording");
    }

    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay: showing the sharing window");
    }

    public static void Show()
    {
        Debug.Log("Everyplay: showing the Everyplay screen");
    }

    public static void FaceCamRequestRecordingPermission()
    {
        Debug.Log("Everyplay: face camera permission granted");
        // The answer comes later, as from the phone's permission dialog: on the next frame.
        Engine.later.Add(() =>
        {
            if (FaceCamRecordingPermission != null)
            {
                FaceCamRecordingPermission(true);
            }
        });
    }

    public static void FaceCamStartSession()
    {
        faceCamSession = true;
        Debug.Log("Everyplay: face camera on");
    }

    public static void FaceCamStopSession()
    {
        faceCamSession = false;
        Debug.Log("Everyplay: face camera off");
    }

    public static bool FaceCamIsSessionRunning()
    {
        return faceCamSession;
    }

    // 0 phone, 1 tablet: this device is a phone.
    public static int GetUserInterfaceIdiom()
    {
        return 0;
    }

    public static void FaceCamSetPreviewSideWidth(int width) {}
    public static void FaceCamSetPreviewBorderWidth(int width) {}
    public static void FaceCamSetPreviewPositionX(int x) {}
    public static void FaceCamSetPreviewPositionY(int y) {}
    public static void FaceCamSetPreviewBorderColor(float r, float g, float b, float a) {}
    public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) {}
    public static void FaceCamSetPreviewScaleRetina(bool autoScale) {}

    // For EngineHost.Reset: no recording, no session, no handlers.
    internal static void Reset()
    {
        recording = false;
        faceCamSession = false;
        RecordingStarted = null;
        RecordingStopped = null;
        readyForRecording = null;
        FaceCamRecordingPermission = null;
    }
}
