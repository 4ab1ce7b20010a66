/*
 * Tracks one grip id with a playing flag and builds the relative path to that grip's video.
 */
using System;

namespace dravafen.hand.ui.win;

internal class VideoManager
{ 
    private bool isPlaying;
    private int gripId;
    
    public VideoManager(bool isPlaying, int gripId)
    {
        this.isPlaying = isPlaying;
        this.gripId = gripId;
    }

    public bool IsPlayingForGripId(int gripId)
    {
        // Always false when not playing, whatever the id.
        return isPlaying && gripId == this.gripId;
    }

    public Uri GetVideoUri()
    {
        var viderPath = "assets/videos/";
        var extension = ".mp4";
        // Pads to at least two digits, so gripId 7 gives grip07.mp4.
        var videoFilename = "grip" + gripId.ToString("00") + extension;
        var uri = viderPath + videoFilename;
        
        return new Uri(uri, UriKind.Relative);
    }
}
