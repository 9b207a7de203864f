/*
 * Measures the average frame rate over a window started by TakeFPS, counting one frame per Update
 * while the timer runs. When the timer runs out, a result of 23 frames per second or less turns
 * off the 60 fps option and applies the quality settings again.
 */
using UnityEngine;

public class GraphicsManager : Singleton<GraphicsManager> {

    private int framesAccumulated;
    private float timer;
    private float testDuration;
	
	void Update () {
        if(timer > 0) {
            timer -= Time.deltaTime;
            framesAccumulated++;
            if(timer <= 0) {
                OnEndOfTesting();
            }
        }
	}

    public void TakeFPS(float testDuration) {
        framesAccumulated = 0;
        timer = testDuration;
        this.testDuration = testDuration;
    }

    private void OnEndOfTesting() {
        // Frames divided by the test length: 200 frames over 10 seconds gives 20, which lowers the
        // settings.
        var avRenderFrameRate = framesAccumulated / testDuration;
        print("GraphicsManager - avg frames:" + avRenderFrameRate);

        if(avRenderFrameRate <= 23) {
            print("GraphicsManager - change graphics settings");
            GameSettings.Instance.data.options.fps60 = false;
            GameSettings.Instance.SetQualitySettings(GameSettings.Instance.data.options.fps60);
        }
    }
}
