/*
 * Stand-in for Unity's coroutine machinery: Coroutine and the yield instructions
 * (WaitForSeconds in scaled time, WaitForFixedUpdate, WaitForEndOfFrame, AsyncOperation) and the
 * old WWW download, which here only reads file:// URLs (there is no network).
 */
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;

        public bool isDone { get { return done; } }

        public float progress { get { return progressValue; } }

        public bool allowSceneActivation { get; set; } = true;
    }

    /* A running coroutine: one IEnumerator stepped by the frame loop, owned by a MonoBehaviour. */
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
        internal Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop()
        {
            done = true;
        }

        /* Runs up to the next yield and notes what it waits for. */
        internal void Step()
        {
            if (done)
                return;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (done)
                return;
            if (!more)
            {
                done = true;
                Coroutine w = waiter;
                if (w != null && !w.done && w.wait == this)
                    w.Step();
                return;
            }
            wait = routine.Current;
            yieldFrame = Time.frameCount;
            if (wait is WaitForSeconds s)
                resumeAt = Time.time + s.seconds;
            else if (wait is IEnumerator nested)
                wait = owner.StartCoroutine(nested);
            if (wait is Coroutine child)
            {
                if (child.done)
                    wait = null;
                else
                    child.waiter = this;
            }
        }

        /* Whether the wait is over, checked in the frame's coroutine step. */
        internal bool Ready()
        {
            if (wait is WaitForFixedUpdate || wait is WaitForEndOfFrame)
                return false;
            if (wait is Coroutine c)
                return c.done;
            if (wait is AsyncOperation op)
                return op.isDone;
            if (Time.frameCount <= yieldFrame)
                return false;
            return !(wait is WaitForSeconds) || Time.Reached(resumeAt);
        }
    }

    public class WWW
    {
        public WWW(string url)
        {
            texture = new Texture2D(8, 8);
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && File.Exists(new Uri(url).LocalPath))
                texture.LoadImage(File.ReadAllBytes(new Uri(url).LocalPath));
        }

        /* Unity gives a small question-mark texture when the data is not an image. */
        public Texture2D texture { get; private set; }
    }
}
