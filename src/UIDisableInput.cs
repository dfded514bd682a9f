/*
 * Pauses UI input with a counter, so nested pause requests each need their own resume. The first
 * Disable switches off navigation events and every enabled pointer input module on the current
 * EventSystem, remembering which ones it switched off. The matching final Enable turns them back
 * on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIDisableInput
{
    static List<PointerInputModule> disabled = new List<PointerInputModule>();
    static int disableCount = 0;
    public static bool _enabled = true;
    public static bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            // Only a real change is passed on. Setting false goes through Disable and adds one to
            // the count.
            if (value != _enabled)
            {
                Enable(value);
            }
            _enabled = value;
        }
    }
    public static void Disable()
    {
        // For example, Disable, Disable, then Enable(true) leaves the count at 1, so input stays
        // off. Only the second Enable(true) brings the count to 0 and turns input back on.
        if (disableCount++ == 0)
        {
            UpdateState(false);
        }
    }

    public static void Enable(bool enable)
    {
        if (!enable)
        {
            Disable();
            return;
        }
        if (--disableCount == 0)
        {
            UpdateState(true);
        }
        else if (disableCount < 0)
        {
            Debug.LogWarning("Warning UIDisableInput.Enable called more than Disable");
        }
    }


    static void UpdateState(bool enabled)
    {
        //Re-enable all disabled input modules
        for (int i = 0; i < disabled.Count; i++) 
        {
            if (disabled[i])
                disabled[i].enabled = true;
        }
        disabled.Clear ();

        //This is need on android to stop the navigation click sounds
        EventSystem eventSys = EventSystem.current;
        // Without a current EventSystem only the stored modules are restored, and navigation is
        // left as it is.
        if (eventSys == null)
            return;
        eventSys.sendNavigationEvents = enabled;

        if (!enabled) 
        {            
            var modules = eventSys.GetComponents<PointerInputModule>();
            if (modules != null) 
            {
                for (int i = 0; i < modules.Length; i++) 
                {
                    PointerInputModule module = modules [i];
                    // Only modules that are currently enabled are switched off and recorded, so
                    // resuming never turns on a module that was already off.
                    if (module.enabled) 
                    {
                        module.enabled = false;
                        disabled.Add (module);
                    }
                }
            }    

            eventSys.enabled = false;
            eventSys.enabled = true;
        }
    }
}
