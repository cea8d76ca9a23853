using UnityEngine;

/// <summary>
/// Plays the engine's part for one stage: builds the scene, then runs about ten seconds of frames with
/// one left click and the right button held once, while the scripts log to the console.
/// </summary>
public static class Program
{
    const float FRAME = 1f / 60f;

    public static void Main()
    {
        StageScene.Build(ZGunSector.KIND.BEGIN_00.ToString());
        for (int frame = 0; frame < 600; frame++) {
            Input.SetMouseButton(0, frame == 30);
            Input.SetMouseButton(1, frame >= 300 && frame < 330);
            EngineLoop.RunFrame(FRAME);
        }
        Debug.Log("Stage ran " + Time.time.ToString("0.0") + " s");
    }
}
