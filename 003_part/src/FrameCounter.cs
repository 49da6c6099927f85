/*
 * Draws the frame rate in a small label, taken each frame from that frame's duration alone.
 */
using UnityEngine;
using System;

public class FrameCounter : MonoBehaviour
{
    public GUISkin customSkin;
	
    private float m_fps = 0f;
	
    void Start()
    {
    }
	
    void Update()
    {
        // For example, a 0.02 s frame gives 50, with no averaging.
        m_fps = 1/Time.deltaTime;
    }
	
    void OnGUI()
    {
        GUI.skin = customSkin;
        GUI.Label(new Rect(0,0 + 70,30,20), Convert.ToString(m_fps));
    }
}
