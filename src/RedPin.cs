/*
 * Tracks through trigger events whether the pin is inside the collider tagged realCircle. Entering
 * sets enter only in the PLAYGAME state, and PlayLogic clears it on a hit. Leaving while enter is
 * still set ends the round as DEAD, and in the tutorial entering pauses rotation after 0.05 s.
 */
using UnityEngine;

public class RedPin : MonoBehaviour {
  public bool enter = false;
  public bool dead = false;
  public Collider _collider;
  public PlayLogic playLogic;

  void OnEnable() {
    GameManager.PlayGameInitEvent += InitGameSetting;
  }

  void OnDisable() {
    GameManager.PlayGameInitEvent -= InitGameSetting;
  }

  void InitGameSetting(){
    enter = false;
    dead = false;
  }

  void OnTriggerEnter(Collider other) {
    if(other.tag == "realCircle"){
      if(!RecordManager.instance.tutorialExecuted){
        Invoke("TutorialProcess", 0.05f);
      }
      if(GameManager.instance.state == GAMESTATE.PLAYGAME) {
        enter = true;
        return;
      } else {
        enter = false;
        return;
      }
    }
  }

  void TutorialProcess(){
    playLogic.TutorialPause();
  }

  void OnTriggerExit(Collider other){
    if(other.tag == "realCircle"){
      if(enter){
        enter = false;
        dead = true;
        // Disabling the pin's collider stops further trigger events after the death.
        _collider.enabled = false;
        GameManager.instance.state = GAMESTATE.DEAD;
      }
    }
  }
}
