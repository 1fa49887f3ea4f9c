// Stand-in for the game's entities: one object per ped, with the state that the game would keep
// and show (position, life, current animation or task, group, marker).
using GTA.Math;

namespace GTA
{
    public enum Gender
    {
        Male,
        Female
    }

    public abstract class Entity
    {
        public Vector3 Position { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsDead { get; protected set; }
        public bool IsInWater { get; set; }
        public bool IsOnFire { get; set; }
        public Blip CurrentBlip { get; internal set; }

        public bool IsAlive
        {
            get { return !IsDead; }
        }

        public bool Exists()
        {
            // Always true in this stub, unlike the game, where Exists turns false once the entity
            // is deleted.
            return true;
        }

        public Blip AddBlip()
        {
            CurrentBlip = new Blip(this);
            return CurrentBlip;
        }
    }

    public class Ped : Entity
    {
        internal Ped(int handle, Gender gender, Vector3 position)
        {
            Handle = handle;
            Gender = gender;
            Position = position;
            IsHuman = true;
            Activity = "none";
            Task = new Tasks(this);
        }

        public int Handle { get; private set; }
        public Gender Gender { get; private set; }
        public Tasks Task { get; private set; }
        public bool IsPlayer { get; internal set; }
        public bool IsHuman { get; set; }
        public bool IsGettingUp { get; set; }
        public bool IsOnBike { get; set; }
        public bool IsShooting { get; set; }
        public bool IsInCombat { get; set; }
        public bool InVehicle { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public int Group { get; internal set; }
        // The current animation or task, as the game would show it.
        public string Activity { get; internal set; }
        public bool Fleeing { get; internal set; }

        public bool IsInVehicle()
        {
            return InVehicle;
        }

        public void Kill()
        {
            IsDead = true;
            Task.Set("dead", false);
        }

        public override string ToString()
        {
            return IsPlayer ? "player" : "ped " + Handle;
        }
    }

    public class Blip
    {
        readonly Entity entity;

        internal Blip(Entity entity)
        {
            this.entity = entity;
        }

        public bool IsFlashing { get; set; }

        public void Remove()
        {
            if (entity.CurrentBlip == this) entity.CurrentBlip = null;
        }
    }

    public class Tasks
    {
        readonly Ped ped;

        internal Tasks(Ped ped)
        {
            this.ped = ped;
        }

        public void ClearAllImmediately()
        {
            Set("none", false);
        }

        // The stand-in keeps no secondary tasks, so there is nothing to clear.
        public void ClearSecondary()
        {
        }

        public void TurnTo(Entity target)
        {
            Set("turn to " + target, false);
        }

        public void PlayAnimation(string animDict, string animName, float speed, int duration, bool loop, float playbackRate)
        {
            // Speed, duration and playback rate are ignored here, unlike the game; only the
            // dictionary, the name and the loop flag reach the activity.
            Set("anim " + animDict + "/" + animName + (loop ? " (loop)" : ""), false);
        }

        public void ReactAndFlee(Ped from)
        {
            Set("react and flee from " + from, true);
        }

        public void FleeFrom(Ped from)
        {
            Set("flee from " + from, true);
        }

        internal void Set(string activity, bool flee)
        {
            ped.Activity = activity;
            ped.Fleeing = flee;
            World.Shown.Add(ped + ": " + activity);
        }
    }
}
