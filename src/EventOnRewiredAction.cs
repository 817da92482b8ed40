/*
 * Plays a feedback set when player 0 uses a Rewired action, either on a press or after holding it
 * past holdButtonTime. During the hold, an Animator's Charging flag is raised.
 */
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using Rewired;
using UnityEngine;

/// <summary>
/// Try fire MMFeedbacks of a GameObject with action of Rewired
/// </summary>
public class EventOnRewiredAction : MonoBehaviour
{
 [SerializeField][ActionIdProperty(typeof(RewiredConsts.Action))] private int rewiredAction;
 [SerializeField] private bool onlyOnce;
 [SerializeField] private bool onlyInEditor;
 [SerializeField] private bool holdButton;
 [SerializeField] private float holdButtonTime;
 [SerializeField] private Animator chragePrompt;
 
 [SerializeField] private MMFeedbacks feedbacks;
 
 private Player _player;
 private bool _fired;

 private void Start()
 {
  _player = ReInput.players.GetPlayer(0);
 }

 private void Update()
 {
  // Together the two checks run Fire only when holdButton and onlyInEditor are both false. They
  // run FireWithPressTime only when holdButton is true and onlyInEditor is false.
  if(!onlyInEditor || holdButton)
  {
   if(!holdButton)
   {
    Fire();
   }
  }
  
  if(!onlyInEditor || !holdButton)
  {
   if(holdButton)
   {
    FireWithPressTime();
   }
  }
 }

 private void Fire()
 {
  if (!_fired && _player.GetButtonDown(rewiredAction))
  {
   _fired = onlyOnce;
   feedbacks?.PlayFeedbacks();
  }
 }
 
 private void FireWithPressTime()
 {
  if (_player.GetButtonTimePressed(rewiredAction) == 0)
  {
   chragePrompt.SetBool("Charging", false);
  }
  
  if (_player.GetButtonTimePressed(rewiredAction) < holdButtonTime && _player.GetButtonTimePressed(rewiredAction) != 0)
  {
   chragePrompt.SetBool("Charging", true);
  }
  
  // Past the threshold, Charging keeps its last value, true until release sets it false. Without
  // onlyOnce, this plays on every frame the button is held.
  if (!_fired && _player.GetButtonTimePressed(rewiredAction) > holdButtonTime)
  {
   _fired = onlyOnce;
   feedbacks?.PlayFeedbacks();
  }
 }
}
