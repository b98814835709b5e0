/*
 * Hands PlayerManager the player of the scene.
 */
using UnityEngine;

public class VideoPlayerFactory
{
    public static VideoPlayerBase Create()
    {
        // Only an existing active player is found and nothing is created. When none is found, the
        // error is logged and null is returned.
        VideoPlayerBase player = Object.FindObjectOfType<VideoPlayerBase>();
        if (player == null)
        {
            Debuger.LogError("[VideoPlayerFactory] no player in the scene!");
        }
        return player;
    }
}
