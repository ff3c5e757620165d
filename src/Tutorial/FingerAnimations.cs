using IxlaLia;

namespace Tutorial
{
    /// <summary>
    /// None is 0 here, unlike IxlaLia.FingerAnimations, so a value cast between the two enums
    /// picks the wrong animation.
    /// </summary>
    public enum FingerAnimations { None, Clean, Double_Tap, Idle, Point_Down, Point_Left, Point_Right, Point_Up, Shake,
        Swipe_Down, Swipe_Down_Stationary, Swipe_Left, Swipe_Left_Stationary, Swipe_Right, Swipe_Right_Stationary, Swipe_Up, Swipe_Up_Stationary,
        Tap, Tap_Down, Tap_Down_Idle, Tap_Scaling, Tap_Up, Twist_ClockWise, Twist_CounterClockWise, Wipe, Zoom_In, Zoom_Out  };
}
