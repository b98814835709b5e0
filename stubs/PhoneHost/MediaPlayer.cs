// Stand-in for the phone app's media player (what the activity's getPlayer returns) and its Unity event objects.
using System;
using System.Collections.Generic;
using System.IO;

public partial class PhoneHost
{
    /// <summary>A Java event object: listeners registered by object and method name get SendMessage a frame later.</summary>
    public class HostEvent
    {
        readonly PhoneHost host;
        readonly List<KeyValuePair<string, string>> listeners = new List<KeyValuePair<string, string>>();

        internal HostEvent(PhoneHost host)
        {
            this.host = host;
        }

        public void addMethod(string objectName, string methodName)
        {
            listeners.Add(new KeyValuePair<string, string>(objectName, methodName));
        }

        internal void Raise(string arg, int frames = 1)
        {
            foreach (KeyValuePair<string, string> l in listeners)
            {
                host.Post(l.Key, l.Value, arg, null, frames);
            }
        }
    }

    /// <summary>
    /// Plays a catalogue video's playable URL or an existing local file. Prepare takes a few frames;
    /// the position advances with game time while Started; a source it cannot open, or a remote one
    /// while the network is down, raises error "0" and leaves it Stopped.
    /// </summary>
    public class MediaPlayer
    {
        const int PrepareFrames = 3;
        readonly PhoneHost host;
        readonly HostEvent stateChanged, completed, prepared, seekComplete, buffering, error;
        int prepareLeft;
        bool playWhenPrepared, remote;
        int width, height;

        public string State { get; private set; } = "Initialized";
        public string Source { get; private set; }
        public IntPtr Surface { get; private set; }
        public float Volume { get; private set; } = 1f;
        public long Position { get { return (long)positionMs; } private set { positionMs = value; } }
        double positionMs;
        public long Duration { get; private set; }

        internal MediaPlayer(PhoneHost host)
        {
            this.host = host;
            stateChanged = new HostEvent(host);
            completed = new HostEvent(host);
            prepared = new HostEvent(host);
            seekComplete = new HostEvent(host);
            buffering = new HostEvent(host);
            error = new HostEvent(host);
        }

        public void init()
        {
        }

        public void setSurface(IntPtr surface) => Surface = surface;
        public HostEvent getStateChangedUnityEvent() => stateChanged;
        public HostEvent getPlayCompletedUnitEvent() => completed;
        public HostEvent getPrepareFinishUnityEvent() => prepared;
        public HostEvent getSeekCompleteUnityEvent() => seekComplete;
        public HostEvent getBufferStateChangedUnityEvent() => buffering;
        public HostEvent getErrorUnityEvent() => error;
        public string getStateToString() => State;
        public long getDuration() => Duration;
        public long getCurrentPosition() => Position;
        public float getCurrentPercentage() => Duration > 0 ? (float)Position / Duration : 0f;
        public long getBufferedPosition() => remote ? Math.Min(Duration, Position + 30000) : Duration;
        public float getBufferedPercentage() => Duration > 0 ? (float)getBufferedPosition() / Duration : 0f;
        public int getVideoWidth() => width;
        public int getVideoHeight() => height;
        public bool isPlaying() => State == "Started";
        public void volume(float value) => Volume = value;

        public void setDataSource(string uri)
        {
            if (State == "Dead")
            {
                return;
            }
            Source = uri;
            Position = Duration = 0;
            width = height = 0;
            prepareLeft = 0;
            playWhenPrepared = false;
            SetState("Initialized");
        }

        public void prepare()
        {
            if (State == "Dead" || Source == null)
            {
                return;
            }
            SetState("Preparing");
            buffering.Raise("true");
            prepareLeft = PrepareFrames;
            host.EnsureRunner();
        }

        public void play()
        {
            switch (State)
            {
                case "Preparing":
                    playWhenPrepared = true;
                    break;
                case "Completed":
                    Position = 0;
                    SetState("Started");
                    break;
                case "Prepared":
                case "Paused":
                    SetState("Started");
                    break;
            }
        }

        public void pause()
        {
            playWhenPrepared = false;
            if (State == "Started")
            {
                SetState("Paused");
            }
        }

        public void stop()
        {
            if (State != "Initialized" && State != "Stopped" && State != "Dead")
            {
                prepareLeft = 0;
                SetState("Stopped");
            }
        }

        public void seekTo(long ms)
        {
            if (State == "Prepared" || State == "Started" || State == "Paused" || State == "Completed")
            {
                Position = Math.Max(0, Duration > 0 ? Math.Min(ms, Duration) : ms);
                seekComplete.Raise(null);
            }
        }

        public void release()
        {
            prepareLeft = 0;
            State = "Dead";
        }

        void SetState(string state)
        {
            State = state;
            stateChanged.Raise(state);
        }

        void Fail()
        {
            prepareLeft = 0;
            SetState("Stopped");
            buffering.Raise("false");
            error.Raise("0");
        }

        void FinishPrepare()
        {
            Item video = host.PlayableVideo(Source);
            string path = LocalPath(Source);
            if (video != null && Online)
            {
                remote = true;
                Duration = video.sec * 1000L;
                (width, height) = Size(video.format);
            }
            else if (video == null && path != null && File.Exists(path))
            {
                remote = false;
                Duration = LocalDuration(path);
                (width, height) = Size(null);
            }
            else
            {
                Fail();
                return;
            }
            SetState("Prepared");
            buffering.Raise("false");
            prepared.Raise("");
            if (playWhenPrepared)
            {
                playWhenPrepared = false;
                play();
            }
        }

        /// <summary>One frame of the host: prepare progresses, playback advances by the game time step.</summary>
        internal void Advance(float deltaTime)
        {
            if (prepareLeft > 0 && --prepareLeft == 0)
            {
                FinishPrepare();
            }
            else if (State == "Started")
            {
                if (remote && !Online)
                {
                    Fail();
                    return;
                }
                positionMs += deltaTime * 1000.0;
                if (Duration > 0 && Position >= Duration)
                {
                    Position = Duration;
                    SetState("Completed");
                    completed.Raise("");
                }
            }
        }
    }
}
