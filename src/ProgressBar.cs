/*
 * Seek bar built on UIButton: a dwell on the bar seeks the player to the fraction under the
 * crosshair. While startUpdate is true, each frame resizes the buffered and played bars from the
 * player's percentages. Start clears startUpdate, so the bars stay idle until the field is set.
 */
using System;
using UnityEngine;

public class ProgressBar : UIButton 
{
    public bool startUpdate;
    public Transform bufferd;
    public Transform played;
    public Transform total;
    
    
    // Use this for initialization
    void Start()
    {
        base.Start();
        // Runs after base.Start has captured the original size, and turns off the enlarge-on-press
        // scaling for the bar.
        anim = false;
        originX =  total.position.x + total.localScale.x/2;
        totalX = total.localScale.x;
        startUpdate = false;
    }
	


    public float originX;
    public float totalX;

    // Update is called once per frame
    void Update()
    {
        base.Update();
        //实时刷新显示进度
        if (startUpdate) UpdateProgressBar();		
    }
    public override void Response()
    {
        //控制播放信息跳转
        float hitX = hit.point.x;
        float offsetX = hitX - originX;
        // Example: total at x 0 with scale 4 gives originX 2 and totalX 4; a hit at x 1 gives
        // offset -1 and 0.25. Nothing clamps it, so a hit beyond the span exceeds 1, and hit is
        // the point where the crosshair entered.
        float percentage = Math.Abs(offsetX)/totalX;
        PlayerManager.Instance.Player.SeekTo(percentage);
    }

    private void UpdateProgressBar()
    {
        //缓冲条
        float buffer = PlayerManager.Instance.Player.GetBufferedPercentage();
        //播放进度条
        float play = PlayerManager.Instance.Player.GetCurrentPercentage();
        
        // Center is totalX/2 minus half the width, so the right edge stays at x totalX/2 and the
        // bar grows leftward; totalX 4 and 0.5 give center 1, width 2.
        bufferd.transform.position = new Vector3(totalX / 2 - buffer * totalX / 2, bufferd.transform.position.y, bufferd.transform.position.z);
        bufferd.localScale = new Vector3(buffer * totalX, bufferd.localScale.y, bufferd.localScale.z);
        
        played.transform.position = new Vector3(totalX / 2 - play * totalX / 2, played.transform.position.y, played.transform.position.z);
        played.localScale = new Vector3(play * totalX, played.localScale.y, played.localScale.z);
    }
}
