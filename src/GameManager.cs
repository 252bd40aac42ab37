using UnityEngine;

/// <summary>
/// Holds the game's mode and state and raises the play events: a tap while not playing starts the
/// next game, and every frame in play raises PlayGameUpdateEvent.
/// </summary>
public class GameManager : MonoBehaviour {

  public static GameManager instance{
    private set;
    get;
  }

  public delegate void GameEvent();
  public static event GameEvent PlayGameInitEvent;
  public static event GameEvent PlayGameUpdateEvent;
  public static event GameEvent StageClearInitEvent;

  public GAMEMODE gameMode = GAMEMODE.LEVEL;
  public Camera mainCamera;
  public Color[] stageColors;

  GAMESTATE _state = GAMESTATE.READY;
  public GAMESTATE state {
    get{
      return _state;
    } set{
      _state = value;
      if(value == GAMESTATE.PLAYGAME){
        if(PlayGameInitEvent != null) PlayGameInitEvent();
      } else if(value == GAMESTATE.STAGECLEAR){
        // Clearing the tutorial's stage marks it done, so RecordManager moves on to level 1.
        RecordManager.instance.tutorialExecuted = true;
        if(StageClearInitEvent != null) StageClearInitEvent();
        SetStageColor();
      }
    }
  }

  void Awake(){
    instance = this;
  }

  void Update(){
    if(state == GAMESTATE.PLAYGAME){
      if(PlayGameUpdateEvent != null) PlayGameUpdateEvent();
    } else if(Input.GetButtonDown("Fire1") && !UICamera.isOverUI){
      // The tap that starts a game does not reach PlayLogic, which only hears the play update.
      state = GAMESTATE.PLAYGAME;
    }
  }

  /// <summary>
  /// The background takes the colour of the current level.
  /// </summary>
  public void SetStageColor(){
    mainCamera.backgroundColor = stageColors[RecordManager.instance.level % stageColors.Length];
  }
}
