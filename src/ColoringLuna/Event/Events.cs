/*
 * Declares the event payloads sent over pEventBus: each struct implements IEvent and carries a
 * nested enum that names the step or action, plus any data that step needs. Senders fill the
 * fields and publish a struct, and listeners branch on its enum. A second set of interfaces, in
 * Google Play Games namespaces, describes a result callback and a player stats query.
 */
using pEventBus;
using Com.Google.Android.Gms.Common.Api;
using System;
using Com.Google.Android.Gms.Games.Stats;
using UnityEngine;

namespace ColoringLuna.Event
{
    public struct GameModeEvent : IEvent
    {
        public enum Mode
        {
            Coloring, Custom
        }
        public Mode mode;
    }

    public struct GameEvent : IEvent
    {
        public enum State
        {
            InitReadyAd,
            Init,
            End,
            EndHowToPlay,
            ShowGameStory,
            Completed,
            RetouchReadyAd,
            Retouch
        }
        /// <summary>
        /// Sent next to state, so one event type can cover both sandbox and normal play.
        /// </summary>
        public bool isSandbox;
        public State state;
        

    }

    public struct SelectViewEvent : IEvent
    {
        public enum State
        {
            ClickStage,

        }
        public State state;

    }

    public struct GestureEvent : IEvent
    {
        public enum State
        {
            PinchBegan, PinchEnded
        }
        public State state;
    }

    public struct SettingsEvent : IEvent
    {
        public enum State
        {
            Show,
            Close
        }

        public State state;
    }

    public struct PaletteButtonEvent : IEvent
    {
        public enum State
        {
            Click,
            LongClick
        }

        public State state;
        /// <summary>
        /// A palette click carries both the class name and the color, so listeners need no second
        /// lookup.
        /// </summary>
        public string selectedClass;
        public Color selectedColor;



    }

    /// <summary>
    /// Mode names which control caused the color change, so listeners can tell which of the fields
    /// below that source filled in.
    /// </summary>
    public struct ColorChangeEvent : IEvent
    {
        public enum Mode
        {
            Init,
            ColorPicker,
            ColorHBar,
            ColorBar
        }

        public Mode mode;
        public Color color; 
        public int colorBarIndex;
        public float h;
        public float s;
        public float v;
    }

    public struct UIEvent : IEvent
    {
        public enum Action
        {
            ClickMoveToCenter,
            ClickHint,
            ClickPaletteAdd,
            ClickPaletteAddWithDontRemind,
            ClickTestFinish,
            ShowColorPicker
            
        }

        public Action action;
        
    }

    
}

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Base contract for returned results: every result reports a Status.
    /// </summary>
    public interface Result
    {
        Status getStatus();
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// The constraint limits R to Result types, so onResult can always read a status.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        /// <summary>
        /// Returns a pending result rather than the stats themselves.
        /// </summary>
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);

    }

    /// <summary>
    /// Extends Result, so it reports a status alongside the player stats.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
