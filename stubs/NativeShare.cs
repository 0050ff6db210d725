// Stand-in for the phone's share sheet (the native share plugin GameManager.SharedData hands the screenshot to):
// nothing is shared; it prints the file it was handed and keeps its path in LastShared.
using UnityEngine;

public static class NativeShare
{
    public static string LastShared;

    public static void Share(string path)
    {
        LastShared = path;
        Debug.Log("NativeShare: sharing " + path);
    }
}
