/*
 * Writes an averaged frame rate into the attached GUIText every updateInterval seconds, and Start
 * disables the script when no GUIText exists.
 */
using System;
using UnityEngine;

[Serializable]
public class framesPerSecond : MonoBehaviour
{
  public float updateInterval;
  private float accum;
  private int frames;
  private float timeleft;

  public framesPerSecond()
  {
    updateInterval = 0.5f;
  }
  
  public virtual void Start()
  {
    if (!guiText)
    {
      print("FramesPerSecond needs a GUIText component!");
      enabled = false;
    }
    else
    {
      timeleft = updateInterval;
    }
  }
  
  public virtual void Update()
  {
    timeleft -= Time.deltaTime;
    // Adds this frame's rate scaled by timeScale; frames at 60 and 58 average to 59.00.
    accum += Time.timeScale / Time.deltaTime;
    frames++;
    if (timeleft <= 0)
    {
      guiText.text = (accum / frames).ToString("f2");
      timeleft = updateInterval;
      accum = 0;
      frames = 0;
    }
  }
}
