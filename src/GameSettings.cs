/*
 * User preferences that DataManager writes and reads as JSON. These initializers are the defaults
 * used when no file loads.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings
{
    public bool rerollsEnabled = true;
    public bool tutorials = true;
    public bool tooltipDefaultOn = true;
    public KeyCode tooltipKeycode = KeyCode.LeftControl;
}
