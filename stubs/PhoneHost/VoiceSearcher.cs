// Stand-in for the phone app's speech recogniser (Java class com.belrefen.vr.daxiang.video.sogovoice.DXVoiceSearcher).
using System;
using System.Collections.Generic;

public partial class PhoneHost
{
    /// <summary>While listening, what the host is told the user says comes back as the volume, parse and success events.</summary>
    public class VoiceSearcher
    {
        readonly PhoneHost host;
        readonly Dictionary<string, HostEvent> events = new Dictionary<string, HostEvent>();

        public bool Listening { get; private set; }
        public bool AutoStop { get; private set; } = true;

        internal VoiceSearcher(PhoneHost host)
        {
            this.host = host;
        }

        public void init(object activity)
        {
            host.Note(nameof(init));
        }

        public HostEvent getDXVoiceSearcherEvent(string eventName)
        {
            HostEvent e;
            if (!events.TryGetValue(eventName, out e))
            {
                events[eventName] = e = new HostEvent(host);
            }
            return e;
        }

        public void isAutoStopListen(string autoStop)
        {
            host.Note(nameof(isAutoStopListen), autoStop);
            AutoStop = !string.Equals(autoStop, "false", StringComparison.OrdinalIgnoreCase);
        }

        public void startListening()
        {
            host.Note(nameof(startListening));
            Listening = true;
        }

        public void stopListening()
        {
            host.Note(nameof(stopListening));
            Listening = false;
        }

        internal bool Hear(string words)
        {
            if (!Listening)
            {
                return false;
            }
            // The microphone level (0..100) grows with the length of what was said.
            getDXVoiceSearcherEvent("OnVoiceChangedEvent").Raise(Math.Min(100, 20 + 10 * words.Length).ToString(), 1);
            getDXVoiceSearcherEvent("OnResultParaseEvent").Raise(null, 2);
            getDXVoiceSearcherEvent("ResultParaseSuccessEvent").Raise(words, 3);
            Listening = !AutoStop;
            return true;
        }

        internal void Fail(string code)
        {
            Listening = false;
            getDXVoiceSearcherEvent("ResultParaseErrorEvent").Raise(code, 1);
        }
    }
}
