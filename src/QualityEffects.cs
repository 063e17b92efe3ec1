/*
 * Disables this object at Awake unless the current quality level's name is listed; an empty list
 * always disables it.
 */
using UnityEngine;

public class QualityEffects : MonoBehaviour {
	public string[] qualitySettings;

	void Awake() {
		string currQuality = QualitySettings.names[QualitySettings.GetQualityLevel()];
		foreach (string quality in qualitySettings) {
			if (currQuality == quality)
				return;
		}
		gameObject.SetActive(false);
	}
}
