// Stand-in for Rewired.Player: action states that the host or a test sets by action id or name, read back per frame, and the vibration level that stopping vibration clears.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        static readonly Dictionary<string, int> actionIds = new Dictionary<string, int>();

        readonly Dictionary<int, ActionState> actions = new Dictionary<int, ActionState>();

        public Player(int id)
        {
            this.id = id;
        }

        public int id { get; }

        public bool isPlaying { get; set; } = true;

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public void SetButton(int actionId, bool pressed, ControllerType source = ControllerType.Keyboard)
        {
            SetAxis(actionId, pressed ? 1f : 0f, source);
        }

        public void SetAxis(int actionId, float value, ControllerType source = ControllerType.Keyboard)
        {
            ReInput.controllers.SetLastActive(source);
            if (!actions.TryGetValue(actionId, out ActionState state))
            {
                state = new ActionState();
                actions.Add(actionId, state);
            }
            if (state.value != 0f != (value != 0f))
            {
                state.pending = true;
            }
            state.value = value;
        }

        public void SetButton(string actionName, bool pressed, ControllerType source = ControllerType.Keyboard) => SetButton(ActionId(actionName), pressed, source);

        public bool GetButton(int actionId) => GetAxisRaw(actionId) != 0f;

        public bool GetButton(string actionName) => GetButton(ActionId(actionName));

        public bool GetButtonDown(string actionName) => GetButtonDown(ActionId(actionName));

        public bool GetButtonDown(int actionId) => isPlaying && actions.TryGetValue(actionId, out ActionState state) && state.IsDown();

        public bool GetButtonUp(string actionName) => isPlaying && actions.TryGetValue(ActionId(actionName), out ActionState state) && state.IsUp();

        public bool GetAnyButtonDown()
        {
            bool any = false;
            foreach (ActionState state in actions.Values)
            {
                any |= isPlaying && state.IsDown();
            }
            return any;
        }

        public float GetAxisRaw(string actionName) => GetAxisRaw(ActionId(actionName));

        public float GetAxisRaw(int actionId) => isPlaying && actions.TryGetValue(actionId, out ActionState state) ? state.value : 0f;

        /// <summary>
        /// The body is empty in this stub, unlike Rewired, which stops vibration on the player's
        /// controllers.
        /// </summary>
        public void StopVibration()
        {
        }

        static int ActionId(string actionName)
        {
            if (!actionIds.TryGetValue(actionName, out int id))
            {
                // An unknown name gets a new negative id here, -1 for the first and -2 for the
                // next, where Rewired knows only configured actions.
                id = -1 - actionIds.Count;
                actionIds.Add(actionName, id);
            }
            return id;
        }

        public sealed class ControllerHelper
        {
            public ControllerType GetLastActiveControllerType() => ReInput.controllers.GetLastActiveControllerType();
        }

        sealed class ActionState
        {
            public float value;
            public bool pending;
            int frame = -1;

            public bool IsDown() => value != 0f && Changed();

            public bool IsUp() => value == 0f && Changed();

            bool Changed()
            {
                // The change is stamped with the frame of its first query, not of SetAxis, so a
                // press set earlier reads as down in the first frame that asks.
                if (pending)
                {
                    pending = false;
                    frame = Time.frameCount;
                }
                return frame == Time.frameCount;
            }
        }
    }
}
