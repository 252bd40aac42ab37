/*
 * Holds the level, the tutorial flag and the on-screen remaining score, and stores level and
 * tutorial through ObscuredPrefs. Awake publishes the singleton and loads data. After that,
 * GameManager's init event resets the score for the mode, and its stage-clear event advances and
 * saves the level.
 */
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class RecordManager : MonoBehaviour {

  public static RecordManager instance{
    private set;
    get;
  }
  bool _tutorialExecuted = false;
  public bool tutorialExecuted {
    get{
      return _tutorialExecuted;
    } set {
      _tutorialExecuted = value;
      if(value){
        ObscuredPrefs.SetBool("tutorial", true);
      }
    }
  }

  ObscuredInt _remainScore = 0;
  public int remainScore {
    get{
      return _remainScore;
    } set{
      _remainScore = value;
      StringBuilder sb = new StringBuilder();
      sb.Append(_remainScore);
      remainScoreLabel.text = sb.ToString();
      if(tutorialExecuted){
        if(GameManager.instance.gameMode == GAMEMODE.LEVEL){
          if(_remainScore == level){
            return;
          }
        } else if(GameManager.instance.gameMode == GAMEMODE.ENDLESS){
          if(_remainScore == 0){
            return;
          }
        }
        tweeLabelScale.ResetToBeginning();
        tweeLabelScale.PlayForward();
      }
    }
  }
  public ObscuredInt level = 1;

  public UILabel remainScoreLabel;
  public UILabel stageLabel;
  public TweenScale tweeLabelScale;
  public int deadCount;
  public PlayLogic playLogic;

  void Awake(){
    instance = this;
    LoadData();
  }

  void OnEnable(){
    GameManager.PlayGameInitEvent += InitGameSetting;
    GameManager.StageClearInitEvent += StageClearInitEvent;
  }

  void OnDisable(){
    GameManager.PlayGameInitEvent -= InitGameSetting;
    GameManager.StageClearInitEvent -= StageClearInitEvent;
  }

  public void InitGameSetting(){
    if(tutorialExecuted){
      
      if(GameManager.instance.gameMode == GAMEMODE.LEVEL){
        remainScore = level;
        stageLabel.text = "LEVEL " + level;
      }else if(GameManager.instance.gameMode == GAMEMODE.ENDLESS){
        remainScore = 0;
        stageLabel.text = "ENDLESS";
      }
    }else{
      // The tutorial always asks for two hits.
      remainScore = 2;
      stageLabel.text = "TUTORIAL";
    }
  }

  void StageClearInitEvent(){
    if(tutorialExecuted){
      if(GameManager.instance.gameMode == GAMEMODE.LEVEL){
        level++;
        stageLabel.text = "LEVEL " + level;
        // The level is copied out, its encrypted storage is overwritten with a random value, and
        // then the copy is assigned back, so level ends at the incremented number.
        int currentLevel = level;
        level.SetEncrypted(Random.Range(10, 1000));
        level = currentLevel;
      }
    } else {
      stageLabel.text = "TUTORIAL";
    }
    SaveData();
  }

  void LoadData(){
    // A missing save gives level 0. Without the tutorial flag the level is forced to 0, and any
    // level of 1 or more marks the tutorial done.
    level = ObscuredPrefs.GetInt("level", 0);
    tutorialExecuted = ObscuredPrefs.GetBool("tutorial", false);
    if(!tutorialExecuted){
      level = 0;
    }
    if(level >= 1){
      tutorialExecuted = true;
      ObscuredPrefs.SetBool("tutorial", true);
    }
    // GameManager.instance must already be set when this runs, since the setup and SetStageColor
    // read it.
    InitGameSetting();
    GameManager.instance.SetStageColor();
  }

  void SaveData(){
    ObscuredPrefs.SetInt("level", level);
    ObscuredPrefs.Save();
  }
}
