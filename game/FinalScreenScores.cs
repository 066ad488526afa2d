using UnityEngine;
using UnityEngine.UI; 

public class FinalScreenScores : MonoBehaviour {

    public Text Kills;
    public Text Scores;
	
	// Update is called once per frame
	void Update () {
        Kills.text = GameController.instance.Kills.ToString(); 
        // The score shown is the countdown text, not the Score field.
        Scores.text = GameController.instance.TimeScoreText.text;
	}
}
