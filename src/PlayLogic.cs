/*
 * Runs the tap-timing loop. A red line rotates toward a yellow circle, and a tap scores only when
 * the line is within maxAngle of the circle and RedPin reports that it is inside. GameManager's
 * init and per-frame events drive InitGameSetting and PlayGameUpdate. Each hit calls
 * ResetYellowCircle, which places the next circle and sets the signed speed that RotateRedLine
 * applies. In the tutorial, RedPin stops the rotation through TutorialPause until the player taps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayLogic : MonoBehaviour {

  /// <summary>
  /// Accumulated z rotation of the red line, so each new circle is placed relative to where the
  /// line currently points.
  /// </summary>
  Vector3 redLineAngle = Vector3.zero;
  public Transform redLine;
  public Collider redLineCollider;
  public float speed = 10;
  public bool left = true;
  public Transform yellowCircleParent;
  public Transform yellowCircleFakeParent;
  public RedPin redPin;
  public bool useFake = false;
  public bool useSpeedFast = false;
  public float maxAngle = 0;
  public float endlessMin = 125;
  public float endlessMax = 155;
  /// <summary>
  /// Whether the red line turns each frame; the tutorial clears it to wait for a tap.
  /// </summary>
  bool rotateState;
  public TweenScale yellowCircleMain;
  /// <summary>
  /// Level-based multiplier for speed and arc width: 1 to 1.3 when useSpeedFast is on, otherwise 1.
  /// </summary>
  float ratio = 1;
  public float realSpeed;
  [Header("endless option")]
  [Space(10f)]
  public float endlessAddSpeed = 0;
  public TweenColor tapLabel;
  public GameObject bg;

  void PlayGameUpdate(){
    if(UICamera.isOverUI){
      return;
    }
    if(Input.GetButtonDown("Fire1")){
      // In the tutorial, taps are ignored while the line is still turning, so only a tap after
      // TutorialPause counts.
      if(!RecordManager.instance.tutorialExecuted){
        if(rotateState){
          return;
        }
      }

      float angle = Vector3.Angle (redLine.transform.up, yellowCircleParent.up);
      // A hit needs both the angle check and RedPin's trigger flag. Clearing enter stops RedPin's
      // exit handler from treating the circle's departure as a miss.
      if(angle < maxAngle && redPin.enter){
        redPin.enter = false;
        redLineCollider.enabled = false;
        SoundManager.instance.PlaySFX(SFX.BOUNCE);
        if(!RecordManager.instance.tutorialExecuted){
          rotateState = true;
          TutorialText(false);
        }
        // Level mode counts down from the level number to a stage clear, while endless mode counts
        // up.
        if(GameManager.instance.gameMode == GAMEMODE.LEVEL) {
          RecordManager.instance.remainScore--;
          if(RecordManager.instance.remainScore == 0){
            GameManager.instance.state = GAMESTATE.STAGECLEAR;
          } else {
            ResetYellowCircle(false);
          }
        } else if(GameManager.instance.gameMode == GAMEMODE.ENDLESS){
          RecordManager.instance.remainScore++;
          // Every tenth endless hit raises the bonus by 5, clamped to endlessMin..endlessMax. With
          // the defaults, the first step jumps from 0 to 125, then 130, and so on up to 155.
          if(RecordManager.instance.remainScore%10 == 0){
            endlessAddSpeed += 5;
            endlessAddSpeed = Mathf.Clamp(endlessAddSpeed, endlessMin, endlessMax);
            Debug.Log(endlessAddSpeed);
          }
          ResetYellowCircle(false);
        }
      } else {
        rotateState = false;
        GameManager.instance.state = GAMESTATE.DEAD;
      }
    }else{
      // Rotation only advances on frames without a tap.
      if(rotateState){
        RotateRedLine();
      }
    }
  }

  void OnEnable(){
    GameManager.PlayGameInitEvent += InitGameSetting;
    GameManager.PlayGameUpdateEvent += PlayGameUpdate;
  }

  void OnDisable(){
    GameManager.PlayGameInitEvent -= InitGameSetting;
    GameManager.PlayGameUpdateEvent -= PlayGameUpdate;
  }

  void InitGameSetting(){
    rotateState = true;
    TutorialText(false);
    redLine.localEulerAngles = redLineAngle = Vector3.zero;
    yellowCircleParent.localEulerAngles = Vector3.zero;
    yellowCircleFakeParent.localEulerAngles = Vector3.zero;
    ResetYellowCircle(true);
    redPin.enter = false;
    // Example: level 60 gives 60/300 + 1 = 1.2.
    ratio = RecordManager.instance.level/300f + 1;
    ratio = Mathf.Clamp(ratio, 1, 1.3f);
    if(!useSpeedFast){
      ratio = 1;
    }
    endlessAddSpeed = 0;
    // The real circle stays hidden until the first RotateRedLine frame activates it.
    yellowCircleParent.gameObject.SetActive(false);
    yellowCircleFakeParent.gameObject.SetActive(useFake);
  }

  void ResetYellowCircle(bool first){
    redPin.enter = false;
    int angle = 45;
    if(first){
      // The first circle goes on a random side, 40 to 179 degrees away, because the int
      // Random.Range excludes its max. Its collider comes back after a 0.1 s delay.
      if(Random.Range(0, 2) == 0){ //왼쪽이냐, 오른쪽이냐
        angle = Random.Range(40, 180);
      }else{
        angle = Random.Range(-180, -40);
      }
      StartCoroutine(DelayEnable());
    } else {
      // Faster levels narrow the arc. Ratio 1.2 gives 160 - 32 = 128, so angle falls in 40..127,
      // and left picks the sign.
      float arcAngle = 160.0f - 160.0f*(ratio - 1);
      arcAngle = Mathf.Clamp(arcAngle, 120, 160);
      angle = Random.Range(40, (int)arcAngle);
      if(!left){
        angle *= -1;
      }
      redLineCollider.enabled = true;
    }
    float toAngle;
    // The fake circle sits between the line and the real circle, at least 10 degrees short of it.
    if(angle < 0){
      toAngle = Random.Range(angle+10f, 0f);
    }else{
      toAngle = Random.Range(0f, angle-10f);
    }
    yellowCircleFakeParent.localEulerAngles = redLineAngle + Vector3.forward*toAngle;
    yellowCircleParent.localEulerAngles = redLineAngle + Vector3.forward*angle;
    float contAngle = ContAngle(redLine.transform.up, yellowCircleParent.up);

    // left records which side ContAngle finds the circle on, and that sets the sign of the speed.
    // It is then flipped so the next circle goes to the other side.
    if(contAngle < 180){
      left = true;
    }else{
      left = false;
    }


    if(GameManager.instance.gameMode == GAMEMODE.LEVEL){
      realSpeed = speed * ratio;
    } else if(GameManager.instance.gameMode == GAMEMODE.ENDLESS){
      // If the mode is neither, realSpeed keeps its previous value.
      realSpeed = speed + endlessAddSpeed;
    }

    realSpeed = left ? realSpeed : realSpeed*-1;
    left = !left;
    ShowYellowCircle();
  }

  IEnumerator DelayEnable(){
    yield return new WaitForSeconds(0.1f);
    redLineCollider.enabled = true;
  }

  void RotateRedLine(){
    redLineAngle += Vector3.forward * realSpeed * Time.deltaTime;
    redLine.localEulerAngles = redLineAngle;
    yellowCircleParent.gameObject.SetActive(true);
  }

  /// <summary>
  /// Turns the unsigned 0..180 angle into a 0..360 angle around z. When the cross product points
  /// along -z, 40 becomes 320, and a result above 359.9999 wraps to at or just below 0.
  /// </summary>
  public float ContAngle (Vector3 fwd, Vector3 targetDir)
  {
    float angle = Vector3.Angle(fwd, targetDir);
    if (AngleDir(fwd, targetDir, Vector3.forward) == -1) {
      angle = 360.0f - angle;
      if (angle > 359.9999f) {
        angle -= 360.0f;
      }
      return angle;
    }
    return angle;
  }

  /// <summary>
  /// Returns the sign of the triple product: 1, -1, or 0 when the vectors are parallel.
  /// </summary>
  public int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
    Vector3 perp = Vector3.Cross(fwd, targetDir);
    float dir = Vector3.Dot(perp, up);
    if (dir > 0.0) {
      return 1;
    }else if (dir < 0.0) {
      return -1;
    } else {
      return 0;
    }
  }

  /// <summary>
  /// Called by RedPin when the pin enters the circle during the tutorial. Stops rotation and shows
  /// the tap prompt in place of the score.
  /// </summary>
  public void TutorialPause(){
    rotateState = false;
    TutorialText(true);
  }

  void TutorialText(bool on){
    tapLabel.gameObject.SetActive(on);
    bg.SetActive(on);
    RecordManager.instance.remainScoreLabel.gameObject.SetActive(!on);
  }

  /// <summary>
  /// Restarts the circle's scale tween from its first frame for each new circle.
  /// </summary>
  void ShowYellowCircle(){
    yellowCircleMain.ResetToBeginning();
    yellowCircleMain.PlayForward();
  }
}
