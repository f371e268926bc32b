// Stand-ins for the third-party assets the scripts name: the cross-platform joystick, the rating
// prompt and the two ad services. No real ads, prompts or input devices: each prints what happens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static CrossPlatformInputManager() { Engine.CrossPlatformInputReset = axes.Clear; }

        /// <summary>Host side: the stick's position.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
    }

    public class MobileControlRig : MonoBehaviour
    {
        public bool stickShown = true;

        public void ShowStick(bool show)
        {
            stickShown = show;
            if (!show)
            {
                CrossPlatformInputManager.SetAxis("Horizontal", 0f);
                CrossPlatformInputManager.SetAxis("Vertical", 0f);
            }
        }
    }
}

namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static void ShowRateUsMessage() { Console.WriteLine("Rate us: please rate this game"); }
    }
}

// The scripts import these namespaces and use nothing from them.
namespace Opsive.ThirdPersonController { internal static class Empty { } }
namespace Opsive.ThirdPersonController.Wrappers { internal static class Empty { } }
namespace UnityEngine.AI { internal static class Empty { } }

// The two ad services: an interstitial shows at once, a rewarded ad is always available and is
// watched to the end. Each service keeps its own instance and event.
public class AdService<T> where T : new()
{
    static T instance;
    public static T Instance { get { return instance == null ? (instance = new T()) : instance; } }
    public static event Action IncentivizedComplited;
    public static bool IncentivizedAvailable { get { return true; } }
    public bool show_on_timer;

    public void ShowNow() { Console.WriteLine("Ad: interstitial shown"); }

    public void ShowIncentivized()
    {
        Console.WriteLine("Ad: rewarded ad watched");
        IncentivizedComplited?.Invoke();
    }
}

public class GMHZ_Show : AdService<GMHZ_Show> { }

public class MIBEVO_Show : AdService<MIBEVO_Show> { }
