/*
 * Turns Unity assets into IAct instances. An object that already implements IAct is used as it is,
 * and if it is a CutsceneDesc its stage sounds are cached first. A GameObject is searched for one
 * of five act components. ConvertObjects runs this over an array and can also index the results by
 * name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class ActFunctions
{
	public static IAct ConvertObject (UnityEngine.Object obj)
	{
		IAct action = obj as IAct;
		if (action == null) {
			GameObject prefab = obj as GameObject;
			if (prefab != null) {
				// The first component found wins, checked in the order Dialog, Gameplay,
				// BossFight1, BossFight2, BossFight3.
				action = prefab.GetComponent<Dialog> ();
                if (action == null)
                {
                    action = prefab.GetComponent<Gameplay>();
                    if (action == null)
                    {
                        action = prefab.GetComponent<BossFight1>();
                        if (action == null)
                        {
                            action = prefab.GetComponent<BossFight2>();
                            if (action == null)
                            {
                                action = prefab.GetComponent<BossFight3>();
                            }
                        }
                    }
                }
                    
				
			}
		} else {		
			CutsceneDesc cut = action as CutsceneDesc;
			if (cut != null) {
				int count = cut.Stages.Count;
				for (int i = 0 ; i < count ; i++) {
					CutsceneDesc.Stage stage = cut.Stages [i];
					// A stage tagged "Sound" keeps its clip name in String. Every stage may also
					// name a clip in Sound, so both are cached ahead of playback.
					if ("Sound" == stage.Tag && !String.IsNullOrEmpty(stage.String)) {
                        Sound.Instance.AddClipToCache(stage.String);
                    }
                    if (!String.IsNullOrEmpty(stage.Sound)) {
                        Sound.Instance.AddClipToCache(stage.Sound);
                    }
                }
            }
        }
            
		if (action == null) {
			// The error is only logged, and null is still returned.
			Debug.LogError (obj.name + " is not a act");
		}
        
		return action;
	}

	public static void ConvertObjects (UnityEngine.Object[] acts, out IAct[] actsArray, Dictionary<string,IAct> actDictionary = null)
	{
		int count = acts.Length;
		actsArray = new IAct[count];

        for (int i = 0; i < count ; ++i) {
			IAct action = ConvertObject (acts [i]);
			if (action != null) {
				if (actDictionary != null) {
					// If two acts share a name, the later one overwrites the earlier entry.
					actDictionary [action.GetName ()] = action;
				}
				// A failed conversion leaves a null slot, so the output keeps the input's length
				// and order.
				actsArray [i] = action;
			}
        }
    }
}
