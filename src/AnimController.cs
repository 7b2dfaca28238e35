using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of frame clips (what each AnimManager field holds): clip i is named clips[i] and has
/// frames[i] frames. animations[0] is the number of clips and animations[1] is one more than the
/// number of "still" variants (still1, still2, ...), the exclusive bound callers pass to
/// Random.Range(1, ...). Frames are blank meshes named "clip_frame", made once per set.
/// </summary>
[Serializable]
public class AnimClipSet
{
    public string name;
    public string[] clips;
    public int[] frames;
    public int[] animations;

    private Dictionary<string, Mesh[]> meshes = new Dictionary<string, Mesh[]>();

    public AnimClipSet(string name, string[] clips, int[] frames)
    {
        this.name = name;
        this.clips = clips;
        this.frames = frames;

        int stillVariants = 0;
        while (HasClip("still" + (stillVariants + 1)))
        {
            stillVariants++;
        }
        // A plain "still" clip, or none at all, counts as the one variant 1.
        animations = new int[] { clips.Length, Math.Max(1, stillVariants) + 1 };
    }

    public bool HasClip(string clip)
    {
        return Array.IndexOf(clips, clip) >= 0;
    }

    public int FrameCount(string clip)
    {
        int index = Array.IndexOf(clips, clip);
        if (index < 0)
        {
            throw new ArgumentException("No clip \"" + clip + "\" in the " + name + " clip set");
        }
        return frames[index];
    }

    public Mesh GetFrame(string clip, int frame)
    {
        Mesh[] clipMeshes;
        if (!meshes.TryGetValue(clip, out clipMeshes))
        {
            clipMeshes = new Mesh[FrameCount(clip)];
            for (int i = 0; i < clipMeshes.Length; i++)
            {
                clipMeshes[i] = new Mesh();
                clipMeshes[i].name = clip + "_" + i;
            }
            meshes.Add(clip, clipMeshes);
        }
        return clipMeshes[frame];
    }
}

/// <summary>
/// Plays the clips of a clip set by swapping the frame meshes of a MeshFilter at a fixed frame
/// rate. Each animate() call advances by the game time passed since the last one.
/// </summary>
public class AnimController
{
    public AnimClipSet anim;

    /// <summary>
    /// Called each time the current clip reaches its end (also for a looping clip), after a
    /// non-looping clip has switched to the clip that follows it.
    /// </summary>
    public Action onComplete;

    private MeshFilter filter;
    private float frameTime;
    private string clip;
    private string then;
    private int variant;
    private int position;
    private int direction = 1;
    private float elapsed;
    private bool playing = true;

    /// <summary>
    /// Starts on the set's first clip, looping, so a controller that is never given a clip still
    /// plays.
    /// </summary>
    public AnimController(AnimClipSet anim, MeshFilter filter, int fps)
    {
        this.anim = anim;
        this.filter = filter;
        frameTime = 1f / fps;
        setAnimation(anim.clips[0], "loop");
    }

    /// <summary>
    /// Plays clip + variant when the set has it (e.g. "still" and 2 give "still2"), else clip.
    /// then is "loop" to repeat the clip, or the clip to play, looping, once this one ends.
    /// </summary>
    public void setAnimation(string clip, string then, int variant = 1)
    {
        this.clip = anim.HasClip(clip + variant) ? clip + variant : clip;
        this.then = then;
        this.variant = variant;
        position = 0;
        elapsed = 0f;
        ShowFrame();
    }

    /// <summary>
    /// Advances one frame per 1/fps seconds of game time, step frames at a time; a negative step
    /// plays the clip backwards.
    /// </summary>
    public void animate(int step = 1)
    {
        direction = step < 0 ? -1 : 1;
        if (playing)
        {
            elapsed += Time.deltaTime;
            while (elapsed >= frameTime)
            {
                elapsed -= frameTime;
                Advance(Math.Abs(step));
            }
        }
        ShowFrame();
    }

    public void play()
    {
        playing = true;
    }

    /// <summary>
    /// Holds the current clip on its first frame until play() is called.
    /// </summary>
    public void stop()
    {
        playing = false;
        position = 0;
        elapsed = 0f;
        ShowFrame();
    }

    private void Advance(int frames)
    {
        position += frames;
        if (position < anim.FrameCount(clip))
        {
            return;
        }

        if (then == "loop")
        {
            position = 0;
        }
        else
        {
            setAnimation(then, "loop", variant);
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    private void ShowFrame()
    {
        int count = anim.FrameCount(clip);
        int frame = direction < 0 ? count - 1 - position : position;
        filter.sharedMesh = anim.GetFrame(clip, frame);
    }
}
