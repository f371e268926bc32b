/*
 * At start, chooses night lighting if StaticData.MissionLevel appears in levels and day lighting
 * otherwise, setting skybox, light intensity, ambient intensity and fog together.
 */
using UnityEngine;

public class SetDayTime : MonoBehaviour {

    public Material nightSky;
    public Material daySky;
    public Light light;

    public int[] levels;

	void Start () {
	
        for(int i = 0; i < levels.Length; i++)
        {
            if(StaticData.MissionLevel == levels[i])
            {
                RenderSettings.skybox = nightSky;
                light.intensity = 0.25f;
                RenderSettings.fog = false;
                RenderSettings.ambientIntensity = 0.5f;
                // Returning on the first match keeps the day settings below from overwriting the
                // night ones.
                return;
            }
        }
        RenderSettings.skybox = daySky;
        light.intensity = 1.03f;
        RenderSettings.ambientIntensity = 0.85f;
        RenderSettings.fog = true;
    }	
}
