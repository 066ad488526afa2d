using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class TCManager : MonoBehaviour{

    // Use this for initialization
    void Start () {
        // Each enabled TCManager calls the native entry once, on its first frame.
        TCPlugin.Init();
    }
}
