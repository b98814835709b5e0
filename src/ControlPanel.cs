using UnityEngine;



public class ControlPanel : VRPanel
{
    public bool Locked { get; set; }
    // Use this for initialization
    void Start()
    {
        base.Start();
        Locked = false;
    }
}
