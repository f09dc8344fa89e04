// Stand-in for the phone rewards library: one in-game phone known under two names (GlimGames.Phone,
// SytaVel.Phone), where the player collects rewards, and its promoted product banner (SytaVelProduct).
using System;
using UnityEngine;

namespace GlimGames
{
    public class Phone
    {
        public static event Action<int, int> OnCollected;

        public static bool IsOpen { get; private set; }

        protected Phone()
        {
        }

        // A game started anew (a test) finds the phone closed and no listener of the last game.
        static Phone()
        {
            EngineLoop.Resetting += () =>
            {
                OnCollected = null;
                IsOpen = false;
            };
        }

        public static void Activate()
        {
            IsOpen = true;
            Debug.Log("Phone: opened");
        }

        public static void Close()
        {
            IsOpen = false;
        }

        // The player collects a reward (category, item) in the open phone.
        public static bool Collect(int category, int item)
        {
            if (!IsOpen)
            {
                return false;
            }
            if (OnCollected != null)
            {
                OnCollected(category, item);
            }
            return true;
        }
    }
}

namespace SytaVel
{
    public class Phone : GlimGames.Phone
    {
        protected Phone()
        {
        }
    }

    public static class SytaVelProduct
    {
        // Whether a product banner has been loaded; none loads on these machines unless a test sets it.
        public static bool IsLoaded;

        public static void ShowProduct(Action onClosed)
        {
            if (!IsLoaded)
            {
                return;
            }
            IsLoaded = false;
            Debug.Log("Phone product: shown");
            if (onClosed != null)
            {
                EngineLoop.Post(onClosed);
            }
        }
    }
}
