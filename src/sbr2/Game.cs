/*
 * Turns key, pointer and touch input into a set of pressed mechanics and a small state machine for
 * one race. The handlers map a key to a speed mechanic, or a pointed object to the in-game button
 * it sits in, and then press or release that mechanic. A deadly contact moves the race to Crashed,
 * releases everything still held and shows the crash screen; a restart request returns it to
 * waiting. Each handler answers true when the input concerned it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Holds the state of the race and what the controls press. It joins the camera to the bike,
    /// hands itself to its controls and the equipped action mechanics to the touch buttons, and
    /// opens the crash screen when the bike reports a deadly contact. Physics and levels are not
    /// its part.
    /// </summary>
    public class Game : MonoBehaviour
    {
        public enum GameState { WaitingToRace, Racing, Crashed, TimeMachine, Menu }

        /// <summary>
        /// Static and mutable, so a rebinding takes effect at the next key event for every Game.
        /// </summary>
        public static KeyCode KeySpeedLeft = KeyCode.A;
        public static KeyCode KeySpeedRight = KeyCode.D;

        public SaveGameProvider SaveGameProvider;
        public Cameraman2D Cameraman;
        public CameraParticles CameraParticles;
        public Transform CameraHolder;
        public Camera Camera;
        public Bike Bike;
        public UiGameControls[] Controls = new UiGameControls[0];
        public UiGameCrashed CrashedScreen;

        public GameState State { get; protected set; } = GameState.WaitingToRace;

        /// <summary>
        /// Holds each mechanic that is currently down once; the crash handler releases all of them.
        /// </summary>
        protected readonly HashSet<Mechanic> pressedMechanics = new HashSet<Mechanic>();

        /// <summary>
        /// The save game's live inventory.
        /// </summary>
        public Inventory Inventory { get { return SaveGameProvider.SaveGame.Inventory; } }

        void Start()
        {
            Cameraman.SetGameCamera(CameraHolder, Camera);
            Cameraman.SetObjectToTrack(Bike);
            CameraParticles.InitDependencies(Camera, Bike);
            Bike.OnGameOverDetected += onGameOverDetected;

            foreach (var controls in Controls)
            {
                controls.SetGame(this);
                // Every control receives the game, but only those active in the hierarchy start
                // taking input.
                if (controls.gameObject.activeInHierarchy)
                    controls.SetInputEnabled(true);
            }
            UpdateActionButtons();
            // All controls start in the waiting state; the race begins on the first speed press.
            setWaitingToRace(true);
        }

        /// <summary>
        /// Puts the mechanics of the Action slots on the action buttons of the touch controls.
        /// </summary>
        public void UpdateActionButtons()
        {
            // The three Action slots map to button indexes 0, 1 and 2 on every touch control.
            foreach (var touch in Controls.OfType<UiGameControlsTouch>())
            {
                touch.SetActionBtnMechanic(0, Inventory.GetMechanicInSlot(SlotCategory.Action0));
                touch.SetActionBtnMechanic(1, Inventory.GetMechanicInSlot(SlotCategory.Action1));
                touch.SetActionBtnMechanic(2, Inventory.GetMechanicInSlot(SlotCategory.Action2));
            }
        }

        protected void setWaitingToRace(bool waiting)
        {
            foreach (var controls in Controls)
                controls.SetWaitingToRace(waiting, false);
        }

        /// <summary>
        /// Pressing a speed control while waiting starts the race. An active mechanic shows as
        /// active on the action button that holds it.
        /// </summary>
        protected void press(Mechanic mechanic)
        {
            // Only Crashed blocks presses. In TimeMachine or Menu state presses are still
            // recorded, but only WaitingToRace turns into Racing.
            if (State == GameState.Crashed)
                return;

            pressedMechanics.Add(mechanic);
            if (State == GameState.WaitingToRace && (mechanic == Mechanic.SpeedLeft || mechanic == Mechanic.SpeedRight))
            {
                State = GameState.Racing;
                setWaitingToRace(false);
            }
            setActionActive(mechanic, true);
        }

        protected void release(Mechanic mechanic)
        {
            // Release isn't gated by state, which lets the crash handler clear held mechanics
            // after State has already become Crashed.
            pressedMechanics.Remove(mechanic);
            setActionActive(mechanic, false);
        }

        protected void setActionActive(Mechanic mechanic, bool active)
        {
            // Only Active mechanics light a button; each of the three buttons decides for itself
            // whether it holds this mechanic.
            if (!Config.IsMechanicCategory(mechanic, MechanicCategory.Active))
                return;
            foreach (var touch in Controls.OfType<UiGameControlsTouch>())
                for (int i = 0; i < 3; i++)
                    touch.SetActionBtnMechanicActiveIf(i, mechanic, active);
        }

        protected Mechanic? speedMechanicOfKey(KeyCode key)
        {
            if (key == KeySpeedLeft)
                return Mechanic.SpeedLeft;
            if (key == KeySpeedRight)
                return Mechanic.SpeedRight;
            return null;
        }

        public bool OnKeyDown(KeyCode key)
        {
            var mechanic = speedMechanicOfKey(key);
            // Any other key answers false, so the input stays unconsumed.
            if (mechanic == null)
                return false;
            press(mechanic.Value);
            return true;
        }

        public bool OnKeyUp(KeyCode key)
        {
            var mechanic = speedMechanicOfKey(key);
            if (mechanic == null)
                return false;
            release(mechanic.Value);
            return true;
        }

        /// <summary>
        /// The in-game button the target is, or lies in.
        /// </summary>
        protected UiInGameButton buttonOf(GameObject target)
        {
            // Walks from the target up through its parents, so a press on a child graphic still
            // finds its button; a null target gives null.
            for (var t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                var button = t.GetComponent<UiInGameButton>();
                if (button != null)
                    return button;
            }
            return null;
        }

        public bool OnPointerDown(GameObject target)
        {
            var button = buttonOf(target);
            // A button without a mechanic leaves the input unconsumed on both down and up.
            if (button == null || button.Mechanic == null)
                return false;
            press(button.Mechanic.Value);
            return true;
        }

        public bool OnPointerUp(GameObject target)
        {
            var button = buttonOf(target);
            if (button == null || button.Mechanic == null)
                return false;
            release(button.Mechanic.Value);
            return true;
        }

        public bool OnPointerClick(GameObject target)
        {
            // Any button counts as consumed on click, even one without a mechanic; the press and
            // release themselves happen on down and up.
            return buttonOf(target) != null;
        }

        public bool OnTouchStart(GameObject target)
        {
            // Touches take the pointer path, so they press and release exactly like a pointer.
            return OnPointerDown(target);
        }

        public bool OnTouchEnd(GameObject target)
        {
            return OnPointerUp(target);
        }

        protected void onGameOverDetected(Collider2D other)
        {
            // Ignores any further deadly contacts after the first one.
            if (State == GameState.Crashed)
                return;

            Debug.Log("Game over: the bike hit " + other.name + ".");
            State = GameState.Crashed;
            // ToList copies the set first, because release removes from it, and changing a HashSet
            // while enumerating it throws.
            foreach (var mechanic in pressedMechanics.ToList())
                release(mechanic);

            // The crash screen offers the time machine only when it sits in one of the inventory
            // slots.
            CrashedScreen.SetTimeMachineBtnActive(Inventory.IsMechanicInSlots(Mechanic.TimeMachine));
            CrashedScreen.SetActiveAndInput(true);
        }

        public void RequestRestart(bool startFromCheckpoint)
        {
            Debug.Log("Restart requested, from " + (startFromCheckpoint ? "the checkpoint." : "the beginning."));
            // Back in WaitingToRace, the next speed press starts the race again through press.
            State = GameState.WaitingToRace;
            Cameraman.Reset();
            setWaitingToRace(true);
        }

        public void RequestStartTimeMachine()
        {
            Debug.Log("Time machine requested.");
            State = GameState.TimeMachine;
        }

        public void RequestMenu(UiTabBar.TabId tabId, bool backToGameOnClose, GameState backToGameOnCloseState)
        {
            Debug.Log("Menu requested (" + tabId + (backToGameOnClose ? "; on close back to the game, " + backToGameOnCloseState : "") + ").");
            State = GameState.Menu;
        }
    }
}
