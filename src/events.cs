/*
 * Runs the game's turn logic and scripted sequences as a queue of named events, always working on
 * the event at the head. Each frame Update calls control_events, which picks a handler by
 * comparing the head event's name string. The handler advances that event's own phase timer and
 * calls next_EV when it is done; next_EV removes the head and sets loop, so the following event
 * starts in the same frame. Events that finish at once therefore chain within one frame, while
 * timed events hold the queue across frames. New work enters through the add_ methods, either
 * appended to the end or inserted at index 1 so it runs right after the current event. Handlers
 * share the EV reference and the GameController singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class events : MonoBehaviour {
   /// <summary>
   /// Set to EventQueue[0] at each dispatch. It still points at that event after next_EV removes
   /// it, so a handler may keep reading or writing EV after finishing, as EV_load_level and
   /// EV_boss1_add_child do.
   /// </summary>
   private events._events EV;
   /// <summary>
   /// Pending events in run order; index 0 is the running one. Unity serializes this public list of
   /// a [Serializable] class, so it can be inspected while playing. Inserting at index 1 needs at
   /// least one element, which holds whenever a handler is running.
   /// </summary>
   public List<events._events> EventQueue;
   /// <summary>
   /// Set by next_EV and cleared before each dispatch, so Update keeps dispatching only while
   /// handlers keep finishing.
   /// </summary>
   private bool loop;
   void Start() {
   }
   /// <summary>
   /// Dispatches repeatedly while the last handler finished its event. Instant events such as
   /// checks and spawns drain in one frame until a timed event or an empty queue is reached; a
   /// timed event then runs one step per frame. Example: with [EV_AI_start, EV_move] queued,
   /// EV_AI_start completes and EV_move takes its first step in the same frame.
   /// </summary>
   void Update() {
     do {
      loop = false;
      control_events();
     } while(loop);
   }
   /// <summary>
   /// Each name maps to one handler. A name that matches no branch never calls next_EV, so it stays
   /// at the head and the queue stops advancing. An empty queue does nothing and leaves loop false,
   /// which ends the Update loop for this frame.
   /// </summary>
   public void control_events(){
   if (EventQueue.Count>0) {
      EV = EventQueue[0];
   if (EV.name=="EV_move") EV_move();
   if (EV.name=="EV_AI_start") EV_AI_start();
   if (EV.name=="EV_AI_end") EV_AI_end();
   if (EV.name=="EV_hero_attak") EV_hero_attak();
   if (EV.name=="EV_ene_attak") EV_ene_attak();
   if (EV.name=="EV_check_npc_lifes") EV_check_npc_lifes();
   if (EV.name=="EV_bang") EV_bang();
   if (EV.name=="EV_velocity") EV_velocity(); 
   if (EV.name=="EV_bangs_on_death") EV_bangs_on_death();
   if (EV.name=="EV_check_burning") EV_check_burning();
   if (EV.name=="EV_check_gates") EV_check_gates();
   if (EV.name=="EV_show_aims") EV_show_aims();
   if (EV.name=="EV_phase_obj_from_box") EV_phase_obj_from_box();
   if (EV.name=="EV_check_burning_place") EV_check_burning_place();
   if (EV.name=="EV_start_burning_place") EV_start_burning_place();
   if (EV.name=="EV_check_EPoint_targets") EV_check_EPoint_targets();
   if (EV.name=="EV_show_evacuation_point") EV_show_evacuation_point();
   if (EV.name=="EV_start_evacuation") EV_start_evacuation();
   if (EV.name=="EV_check_hiders") EV_check_hiders();
   if (EV.name=="EV_sucker_morphing") EV_sucker_morphing();
   if (EV.name=="EV_check_hiden_ene") EV_check_hiden_ene();
   if (EV.name=="EV_check_broken_places") EV_check_broken_places();
   if (EV.name=="EV_checkpoints") EV_checkpoints();
   if (EV.name=="EV_box_shuffle_content") EV_box_shuffle_content();
   if (EV.name=="EV_rebuild_walls_and_holes") EV_rebuild_walls_and_holes();
   if (EV.name=="EV_show_dead_screen") EV_show_dead_screen();
   if (EV.name=="EV_check_triggers") EV_check_triggers();
   if (EV.name=="EV_boss1_add_child") EV_boss1_add_child();
   if (EV.name=="EV_boss_dead") EV_boss_dead();
   if (EV.name=="EV_show_hiden_ene_focus") EV_show_hiden_ene_focus(); 
   
   if (EV.name=="EV_show_dead_ad") EV_show_dead_ad();
   
   
   if (EV.name=="EV_win_daily")EV_win_daily();
   if (EV.name=="EV_show_continue_daily") EV_show_continue_daily();
   
   if (EV.name=="EV_fade_off") EV_fade_off();
   if (EV.name=="EV_fade_on") EV_fade_on();
   if (EV.name=="EV_load_level") EV_load_level();
   
   if (EV.name=="EV_open_daily") EV_open_daily();
   if (EV.name=="EV_shake_closed_dail") EV_shake_closed_dail();
   if (EV.name=="EV_open_lab") EV_open_lab();
   if (EV.name=="EV_dailypoints") EV_dailypoints();
   if (EV.name=="EV_boss_stay_frame") EV_boss_stay_frame();
   if (EV.name=="EV_level_01_start") EV_level_01_start();
   if (EV.name=="EV_level_01_end") EV_level_01_end();
   if (EV.name=="EV_pause") EV_pause();
   if (EV.name=="EV_end_cinematic") EV_end_cinematic();
   
   }
   }

   /// <summary>
   /// Ends a cinematic. add_EV_end_cinematic starts it at -0.1, so nothing visible happens for the
   /// first 0.55 s. After phase 0.45 it clears the enemy and level cinematic flags and fades the
   /// two cinematic planes. An alarm effect and sound fire once at 0.8. At 1.2 the game_level group
   /// returns and the event ends, 1.3 s after it began.
   /// </summary>
   void EV_end_cinematic(){
     // phase keeps the value from before this frame's step. Tests of the form phase<=t &&
     // EV.phase>t fire exactly once, on the frame the timer crosses t. Most timed handlers below
     // use the same pattern.
     float phase = EV.phase;
     EV.phase+=Time.deltaTime;
     if (EV.phase>0.45f) {
      // TargetEnemy may already be destroyed, for example by EV_sucker_morphing; Unity's bool
      // check on a destroyed object is false, so it is skipped.
      if (EV.TargetEnemy) EV.TargetEnemy.cinematic = false;
      GameController.GAME.level.cinematic_mod = false;
     }
     
     if (EV.phase>0.45f) {
       // Each frame subtracts 4·deltaTime from the alpha and clamps it to [0, 0.75]; a plane at
       // the 0.75 cap is clear after about 0.19 s.
       for(int i =0; i<2;i++) GameController.Interface.cinematic_planes[i].color = new Color(0f,0f,0f, Mathf.Clamp(GameController.Interface.cinematic_planes[i].color.a - Time.deltaTime*4,0f, 0.75f));
     }
     if (phase<=0.8f && EV.phase>0.8f) {GameController.GAME.add_effect("blue_alarm",GameController.GAME.level.heroT.position + new Vector3(0f,1f,0.5f),1); GameController.GAME.play_sound("victim_find_target",true,false);}
     if (EV.phase>1.2f) {GameController.Interface.show_group("game_level");next_EV();}
   }    
    
   /// <summary>
   /// Holds the queue for 0.2 s. EV_check_hiden_ene appends three of these for a cinematic enemy,
   /// which gives a 0.6 s gap after everything already queued.
   /// </summary>
   void EV_pause(){
     EV.phase+=Time.deltaTime;
    if (EV.phase>0.2f) next_EV(); 
   }
   
    
   /// <summary>
   /// Opening sequence. At 0.25 s it sets camera shake 2 and plays the earthquake sound, and at
   /// 1.25 s it shows a question effect over the hero. After 2 s it restores the game_level group
   /// and turns on the movement tutorial.
   /// </summary>
   void EV_level_01_start(){
     float phase = EV.phase;
     EV.phase+=Time.deltaTime;
     if (phase<=0.25f && EV.phase>0.25f) { GameController.GAME.cam_shake = 2f; GameController.GAME.play_sound("earthsquake",true,false) ;}
     if (phase<=1.25f && EV.phase>1.25f) {GameController.GAME.add_effect("blue_question",GameController.GAME.level.heroT.position + new Vector3(0f,1f,0.5f),1);GameController.GAME.play_sound("victim_find_target",true,false);}
     if (EV.phase>2f) {GameController.Interface.show_group("game_level");GameController.Interface.tutor_move.active = true;next_EV();}
   }
   /// <summary>
   /// Closing sequence of the first level, queued at phase -0.5 so it waits 0.5 s. It finds the
   /// copter, pans the camera to it and throws the hero and the first victim aboard. It then spins
   /// the copter up, lets its Animator fly it off, fades to black, records the victims and returns
   /// to the main menu. The timer runs 1.7× between 0 and 1 (about 0.59 s), 2.5× between 1 and 2,
   /// and at real speed after 2.
   /// </summary>
   void EV_level_01_end(){
     float phase = EV.phase;
     EV.phase+=Time.deltaTime;
     
     // Runs once as phase crosses zero. It must run before the camera block below, which
     // dereferences EV.Subject. If no object named "copter" exists, Subject stays null and the
     // next block throws.
     if (phase<=0f && EV.phase>0f) { 
       GameController.Interface.show_group(string.Empty); 
       foreach(LevelObject obj in GameController.GAME.level.ALL_OBJS){
         if (obj.name=="copter") {EV.Subject = obj;break;}
       }
       GameController.GAME.add_effect("blue_alarm",GameController.GAME.level.heroT.position + new Vector3(0f,1f,0.5f),1);
       // Needs at least one entry in VICTIMS; the sequence always carries the first victim.
       GameController.GAME.add_effect("blue_alarm",GameController.GAME.level.VICTIMS[0].transform.position + new Vector3(0f,1f,0.5f),1);
       GameController.GAME.play_sound("victim_find_target",true,false);
     }
     
     if (EV.phase>0f) {
       // The camera's target z is the copter's first child z, clamped between 0 and two units past
       // the copter root; a child at 9 with the root at 5 gives 7. A lerp factor of 2·deltaTime
       // eases the camera toward the copter instead of snapping it.
       float planeZ = Mathf.Clamp(EV.Subject.transform.GetChild(0).position.z,0f,EV.Subject.transform.position.z+2f);
       GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position,new Vector3(EV.Subject.transform.position.x,0f, planeZ),Time.deltaTime*2f); 
     }
     
     // The extra 0.7·deltaTime makes the 0 to 1 stretch run at 1.7× speed. It stops once phase
     // passes 1, where the throw block adds its own extra speed.
     if (EV.phase>0f && EV.phase<1f) EV.phase+=Time.deltaTime * 0.7f;
     
     if (phase<=1f && EV.phase>1f) { 
        GameController.GAME.level.heroO.Animation.setframe(8f);
        GameController.GAME.level.VICTIMS[0].OBJ.Animation.setframe(8f);
        GameController.GAME.play_sound("throwing",true,true);
       }
     // Throw arc: phase runs 2.5× real speed here (1 + 1.5), so the flight takes 0.4 s. Y =
     // sin(phase2·π) lifts the pair by up to 1 at the midpoint.
     if (EV.phase>1f && EV.phase<2f) {
       EV.phase+=Time.deltaTime * 1.5f;
       float phase2  = EV.phase-1f;
       float Y = Mathf.Sin(phase2 * 180f * Mathf.Deg2Rad);
       // Both bodies start from their grid cells (ToPosition) and end half a unit off the copter
       // root in each axis, with the sine lift added to the z offset. At phase2 0.5 the pair is
       // halfway there and Y is 1.
       GameController.GAME.level.heroT.position =  Vector3.Lerp(GameController.GAME.level.heroO.ToPosition,EV.Subject.transform.position + new Vector3(0.5f,0.5f, 0.5f + Y),phase2);
       GameController.GAME.level.VICTIMS[0].transform.position =  Vector3.Lerp(GameController.GAME.level.VICTIMS[0].OBJ.ToPosition,EV.Subject.transform.position + new Vector3(0.5f,0.5f, 0.5f + Y),phase2);
   }
     
   if (phase<=2f && EV.phase>2f) {
     // From here the hero and the first victim stay deactivated for the rest of the event; only
     // the copter keeps animating.
     EV.Subject.switch_stretch = 0.75f;
     GameController.GAME.level.heroT.gameObject.active = false;
     GameController.GAME.level.VICTIMS[0].gameObject.active = false;
     GameController.GAME.play_sound("item_jetpack",true,true);
   }
   if (phase<=2.25f && EV.phase>2.25f) {
     GameController.GAME.play_sound("copter_turn_up",true,false);
     // Starts the shared copter loop silent so the ramp below can raise its volume. Play is
     // skipped when the loop is already running, so the clip is not restarted.
     GameController.GAME.share_objs.copter_loop.volume = 0f;
     if (!GameController.GAME.share_objs.copter_loop.isPlaying) GameController.GAME.share_objs.copter_loop.Play();
     
   }
   if (EV.phase>2.25f && EV.phase<3f) {
     float phase2  = EV.phase-2.25f;
     // Rotor spin-up: the angle grows with the square of the time since 2.25 and reaches 0.75²·500
     // = 281.25° at phase 3. Over the same span the volume rises to 0.75·1.3 = 0.975.
     EV.Subject.transform.GetChild(0).GetChild(1).GetChild(0).localEulerAngles = new Vector3(0f,0f,phase2 * phase2 * 500);
     GameController.GAME.share_objs.copter_loop.volume = phase2*1.3f;
   }
   
   if (phase<=3f && EV.phase>3f) {
     // At 3 one child of the copter model is switched off and another switched on. At 3.5 the
     // Animator is enabled to play the take-off.
     EV.Subject.transform.GetChild(0).GetChild(1).gameObject.active = false;
     EV.Subject.transform.GetChild(0).GetChild(2).gameObject.active = true;
   }
   if (phase<=3.5f && EV.phase>3.5f) {
     EV.Subject.GetComponent<Animator>().enabled = true;
   }
   if (EV.phase>3.5f) {
     // Volume stays at 1 until the Animator's normalized time reaches 0.75, then falls linearly to
     // 0 at 1.0. At 0.875 it is 1 − 0.125·4 = 0.5.
     GameController.GAME.share_objs.copter_loop.volume = 1f - Mathf.Clamp(EV.Subject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime - 0.75f,0f,0.25f)*4f;
     if (EV.Subject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime>0.8f){
       // After 80 % of the take-off clip, the black overlay is switched on at alpha 0 for one
       // frame. After that its alpha rises by deltaTime each frame, so it is opaque about one
       // second later.
       if (!GameController.Interface.post.black.gameObject.active){
         GameController.Interface.post.black.gameObject.active  = true;
         GameController.Interface.post.black.color = new Color(0f,0f,0f,0f);
         } else {
         float ALPH  = Mathf.Clamp01(GameController.Interface.post.black.color.a + Time.deltaTime);
         GameController.Interface.post.black.color = new Color(0f,0f,0f,ALPH);
         // Clamp01 returns exactly 1 once the sum reaches it, so this equality is reliable. The
         // victim bookkeeping, stats report and menu switch all happen on that single frame,
         // before the event ends.
         if (ALPH==1f){
           GameController.Player.evaq_victims = GameController.Player.open_victims;
           GameController.Player.saved_lvl_victims+= GameController.Player.open_victims.Count;
           GameController.Player.add_opened_victims();
           GameController.Interface.report_level_stat();
           GameController.GAME.goto_main_menu();
           next_EV();
         }

       }

     }
     }
}
   /// <summary>
   /// Saves progress on the daily level. Every daily checkpoint the hero has passed is consumed,
   /// the last one sets the respawn position, and the hero's item state is copied into the player
   /// data. The event finishes in the same frame.
   /// </summary>
   void EV_dailypoints(){
     if (GameController.GAME.level.heroT && GameController.GAME.level.DAILY_CP.Count>0){
       List<Transform> RTs = new List<Transform>();
       foreach(Transform T in GameController.GAME.level.DAILY_CP){
         // The loop stops at the first checkpoint more than half a unit ahead of the hero, so
         // DAILY_CP is read as if ordered by z. Example: hero at z 10 with checkpoints at 3, 7 and
         // 12 consumes 3 and 7 (both under 10.5), leaves last_pos.z at 7 and breaks at 12.
         if(T.position.z < GameController.GAME.level.heroT.position.z+0.5f){
           GameController.Player.last_pos = new Vector3(GameController.GAME.level.heroT.position.x,0f,T.position.z);
           // Builds a new list of new HeroItem objects, so later changes to the hero's items do
           // not alter the saved snapshot. The list is rebuilt for every passed checkpoint, and
           // only the last copy survives.
           GameController.Player.items = new List<PlayerController.HeroItem>();
           foreach(PlayerController.HeroItem item in GameController.GAME.level.heroS.items){
             PlayerController.HeroItem item2 = new PlayerController.HeroItem();
             item2.count = item.count;
             item2.enable = item.enable;
             item2.maxcount = item.maxcount;
             item2.modifer = item.modifer;
             item2.modifer_count = item.modifer_count;
             GameController.Player.items.Add(item2);
           }
          RTs.Add(T);
         } else break;
       }
       // Removal is done in a second loop because changing DAILY_CP inside its own foreach would
       // throw InvalidOperationException.
       foreach(Transform T in RTs){
         GameController.GAME.level.DAILY_CP.Remove(T);
         Destroy(T.gameObject);
       }
     }
     next_EV();
     }
   void EV_open_lab(){
     GameController.Interface.show_group("laboratory");
     next_EV();
   }
   /// <summary>
   /// Shakes the locked daily button for 0.25 s, with the timer at 4× speed. The focus overlay is
   /// shown transparent every frame, and the first frame records the button's resting position. The
   /// jitter of up to 50 units shrinks by (1 − phase), so the button settles. At the end it is put
   /// back exactly at the stored position.
   /// </summary>
   void EV_shake_closed_dail(){
     GameController.Interface.MM_daily_focus.gameObject.active = true;
     GameController.Interface.MM_daily_focus.color = new Color(0f,0f,0f,0f);
     float phase = EV.phase;
     EV.phase+=Time.deltaTime*4f;
     // phase==0 holds only on the first frame, because the timer starts at 0 and only increases.
     if (phase==0f) {GameController.GAME.play_sound("daily_close",false,false);EV.Position = GameController.Interface.MM_daily_close.transform.localPosition;}
     GameController.Interface.MM_daily_close.transform.localPosition = Vector3.Lerp(GameController.Interface.MM_daily_close.transform.localPosition, EV.Position + new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0f) * (1f-EV.phase) * 50f,Time.deltaTime*25f);
     if (EV.phase>1f) {
       GameController.Interface.MM_daily_focus.gameObject.active = false;
       GameController.Interface.MM_daily_close.transform.localPosition = EV.Position;
       next_EV();
     }
   }
   /// <summary>
   /// Unlock animation for the daily mode, about 4 s long. The dark focus overlay fades in between
   /// 0.25 and 0.5 s, and the closed button shakes harder from 1 to 2 s. After 2 s the daily button
   /// replaces the closed one under a fading glow. At 4 s it sets daily_open, saves the settings
   /// and shows the daily_unlocked group.
   /// </summary>
   void EV_open_daily(){
     float phase = EV.phase;
     EV.phase+=Time.deltaTime;
     if (phase==0) {EV.Position = GameController.Interface.MM_daily_close.transform.localPosition;}
     GameController.Interface.MM_daily_focus.gameObject.active = true;
     if (phase<1f)
     {
        // Alpha is clamp(phase − 0.25, 0, 0.25)·2: 0 at 0.25 s, 0.3 at 0.4 s, and capped at 0.5.
        GameController.Interface.MM_daily_focus.color = new Color(0f,0f,0f, Mathf.Clamp(EV.phase-0.25f,0f,0.25f) * 2f);
     } 
     if (phase>1f && phase<2f) {
       // The reverse of EV_shake_closed_dail: the random offset is scaled by (phase − 1)·50, so
       // the shake grows toward 50 units near 2 s.
       GameController.Interface.MM_daily_close.transform.localPosition = Vector3.Lerp(GameController.Interface.MM_daily_close.transform.localPosition, EV.Position + new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0f) * (EV.phase-1f) * 50f,Time.deltaTime*25f);
     }
     if (phase>2f){
     GameController.Interface.MM_daily_close.transform.localPosition = EV.Position;
     // MM_daily is still inactive only on the first frame past 2 s, so the success effect and
     // sound play once.
     if (!GameController.Interface.MM_daily.active)
     {
       GameController.GAME.add_effect("success",new Vector3(GameController.CamRoot.position.x, 24.29f,GameController.CamRoot.position.z),75);
       GameController.GAME.play_sound("open_new_stuff",false,false);
     }
     GameController.Interface.MM_daily_close.active = false;
     GameController.Interface.MM_daily.active = true;
     GameController.Interface.post.glow.gameObject.active = true;
     // Glow alpha is 1 until 2 s and 0 at 3 s. Focus alpha is clamp01(3.75 − phase), so it jumps
     // to 1 at 2 s, holds until 2.75 s and is gone at 3.75 s.
     GameController.Interface.post.glow.color = new Color(1f,1f,1f, Mathf.Clamp01(3f-EV.phase));
     GameController.Interface.MM_daily_focus.color = new Color(0f,0f,0f, Mathf.Clamp01((3f+0.75f) - EV.phase)); 
     }
     if (phase>4f){GameController.Interface.post.glow.gameObject.active = false;GameController.Interface.MM_daily_focus.gameObject.active = false; GameController.Player.daily_open = true;GameController.SaveLoad.save_sets();GameController.Interface.show_group("daily_unlocked"); next_EV();}
   }
   /// <summary>
   /// Fades the black overlay out over 0.5 s (timer at 2×), with alpha 1 − phase. If EV_fade_on
   /// left the parachutist shown, it drops it from (−15, 35, −0.5) toward (2.5, −90, −0.5) along
   /// phase_veloc. It also fades the two parachutist images and the wind and scrolls the wind
   /// texture. All of these are switched off at the end.
   /// </summary>
   void EV_fade_off(){
     float phase = EV.phase;
     EV.phase+=Time.deltaTime*2f;
     GameController.Interface.post.black.gameObject.active = true;
     GameController.Interface.post.black.color = new Color(0f,0f,0f,1f-EV.phase);
     if (GameController.Interface.post.parachutist.active){
       GameController.Interface.post.parachutist.transform.localPosition = Vector3.Lerp(new Vector3(-15f,35f,-0.5f),new Vector3(-15f,35f,-0.5f) - new Vector3(-17.5f, 125f,0f),GameController.GAME.curves.phase_veloc.Evaluate(EV.phase));
       GameController.Interface.post.parachutist.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,1f-EV.phase);
       GameController.Interface.post.parachutist.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,1f-EV.phase);
       
       GameController.Interface.post.wind.GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,1f-EV.phase);
       GameController.Interface.post.wind.GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", new Vector2(0f, -GameController.GAME.curves.phase_veloc.Evaluate(EV.phase)) * 0.125f);
    }
    if (EV.phase>1f) {
      GameController.Interface.post.black.gameObject.active = false;
      if (GameController.Interface.post.parachutist.active){ 
        GameController.Interface.post.parachutist.active = false;
        GameController.Interface.post.wind.active = false;}
      next_EV();
    }
   }
   /// <summary>
   /// Fades to black over 0.5 s with alpha = phase. The overlay is left active and opaque;
   /// EV_fade_off is the handler that hides it again.
   /// </summary>
   void EV_fade_on(){
     // Decided on the first frame only. The parachutist is shown when leaving the daily calendar
     // or the finish screen, or the main menu once cur_level is above 1. Its second image takes
     // the texture of the current hero's skin.
     if (EV.phase==0f){
       if(GameController.Interface.cur_group=="daily_calendar" || (GameController.Interface.cur_group=="main_menu" && GameController.Player.cur_level>1)|| GameController.Interface.cur_group=="fin_level_screen"){ 
         GameController.Interface.post.parachutist.active = true;
         GameController.Interface.post.parachutist.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().material.mainTexture = GameController.GAME.CHARS[GameController.Player.cur_hero].skin.mainTexture;
         GameController.Interface.post.wind.active = true;
       }
     }
     float phase = EV.phase;
     EV.phase+=Time.deltaTime*2f;
     GameController.Interface.post.black.gameObject.active = true;
     GameController.Interface.post.black.color = new Color(0f,0f,0f,EV.phase);
     if (GameController.Interface.post.parachutist.active){
         // The reverse of EV_fade_off: it enters from (−32.5, 160, −0.5) toward (−15, 35, −0.5)
         // with t = 1 − curve(1 − phase), so the easing is read backwards.
         GameController.Interface.post.parachutist.transform.localPosition = Vector3.Lerp(new Vector3(-15f,35f,-0.5f) + new Vector3(-17.5f, 125f,0f), new Vector3(-15f,35f,-0.5f) ,1f - GameController.GAME.curves.phase_veloc.Evaluate(1f-EV.phase));
         GameController.Interface.post.parachutist.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,EV.phase);
         GameController.Interface.post.parachutist.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,EV.phase);

         GameController.Interface.post.wind.GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,EV.phase);
         GameController.Interface.post.wind.GetComponent<UnityEngine.UI.Image>().material.SetTextureOffset("_MainTex", new Vector2(0f, GameController.GAME.curves.phase_veloc.Evaluate(1f-EV.phase)) * 0.125f);
    }
    if (EV.phase>1f) {
        next_EV();
    }
    }
   /// <summary>
   /// next_EV runs first, so the event is off the queue before load_level_go runs. EV still holds
   /// the event, so LevelName can be read afterwards.
   /// </summary>
   void EV_load_level(){next_EV(); GameController.GAME.load_level_go(EV.LevelName);}
   /// <summary>
   /// Victory sequence for the daily level, 3 s long; it ends at once if the hero is gone or has no
   /// life. The first frame hides the UI, sets lvl.fin_lvl, fires the pump and spawns 20 energy
   /// bursts. While under 1 s, each later frame adds a burst with 1-in-5 odds. The jelly wave z
   /// falls 2 units per second. The camera target slides to x 4 at the hero's z and arrives after
   /// 1.33 s (t = phase·0.75).
   /// </summary>
   void EV_win_daily(){
     if (GameController.GAME.level.heroO && GameController.GAME.level.heroO.life>0){
     float phase = EV.phase;
     if (phase==0f) 
       {
        GameController.Interface.show_group(string.Empty);
        EV.Position = new Vector3(4f,0f,GameController.GAME.level.heroT.position.z);
        GameController.GAME.level.lvl.fin_lvl = true;
        GameController.GAME.level.lvl.daily_pump.Play();
        for(int i=0;i<20;i++){
          GameController.GAME.add_effect("energy",GameController.GAME.level.lvl.daily_pump.transform.position + new Vector3(Random.Range(-2f,2f),2f,Random.Range(-1f,1f)),1);
        }
        GameController.GAME.play_sound("daily_pump",false,true);
      }
      // Integer Random.Range excludes the maximum, so it returns 0 to 4, a 20 % chance per frame.
      if (EV.phase<1f && Random.Range(0,5)==0) GameController.GAME.add_effect("energy",GameController.GAME.level.lvl.daily_pump.transform.position + new Vector3(Random.Range(-2f,2f),2f,Random.Range(-1f,1f)),1);
      EV.phase+=Time.deltaTime;
      GameController.GAME.share_objs.jelly_wave_z-=Time.deltaTime*2f;
      Vector3 cv = GameController.GAME.level.heroT.position;;
      cv = Vector3.Lerp(cv,EV.Position,Mathf.Clamp01(EV.phase * 0.75f));
      GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position, cv, Time.deltaTime*10f);
      if (EV.phase>=3f) {
        GameController.Interface.show_group("fin_daily_screen");
        next_EV();
        // Set after the wave animation so the wave sits ten units below the camera's z.
        GameController.GAME.share_objs.jelly_wave_z = GameController.CamRoot.position.z-10f;
      }
     } else {next_EV();}
     
      }
   /// <summary>
   /// Reveals a hidden enemy with a camera focus, 2.5 s long. The camera eases from the hero to the
   /// enemy over the first second and stays there. At 1.25 s the enemy becomes visible and findable
   /// in its fall frame. At 1.7 s it lands with dust, a stretch, a boss intro sound if it is a
   /// boss, and a shake. At 2.5 s play resumes.
   /// </summary>
   void EV_show_hiden_ene_focus(){
     float phase = EV.phase;
    if (phase==0f) {
      GameController.Interface.show_group(string.Empty); 
      EV.Position = EV.TargetEnemy.transform.position;
      // Bosses are focused half a unit further in x and z than their transform.
      if (EV.TargetEnemy.isboss) EV.Position+= new Vector3(0.5f,0f,0.5f);
      }
     EV.phase+=Time.deltaTime;
     Vector3 cv = GameController.GAME.level.heroT.position;
     cv = Vector3.Lerp(cv,EV.Position,Mathf.Clamp01(EV.phase));
     GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position, cv, Time.deltaTime*10f);
   
   if (phase<=1.25f && EV.phase>=1.25f){
     EV.TargetEnemy.OBJ.hide_from_get_obj = false;
     EV.TargetEnemy.OBJ.enable_meshrender(true);
     // An empty show_after means EV_check_hiden_ene, which only handles enemies with entries left,
     // will not try to reveal this enemy again.
     EV.TargetEnemy.show_after = new List<GameObject>();
     if (EV.TargetEnemy.OBJ.Animation) EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.fall);
}
   if (phase<=1.7f && EV.phase>=1.7f) {
     // Ten dust puffs spaced 0.2 apart in x, at offsets −0.5 to 1.3 from the cell.
     for(int i=0;i<10;i++) GameController.GAME.add_effect("dust_floor", EV.TargetEnemy.OBJ.ToPosition + new Vector3(0.5f+(i*0.2f-1f),1f,0f),1);
     EV.TargetEnemy.OBJ.switch_stretch = 1f;
     if (EV.TargetEnemy.OBJ.Animation) EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.stay);
     if (EV.TargetEnemy.isboss) GameController.GAME.play_sound(EV.TargetEnemy.isboss.sounds.start,true,false);
     GameController.GAME.cam_shake = 1f;
   }
   // The drop height reads show_ene at (phase − 1.25)·1.2. Curve time 0 lines up with 1.25 s, and
   // curve time 0.54 lines up with the 1.7 s landing.
   EV.TargetEnemy.transform.position = EV.TargetEnemy.OBJ.ToPosition + new Vector3(0f,1f,1f) * GameController.GAME.curves.show_ene.Evaluate((EV.phase-1.25f)  * 1.2f);

   if (EV.phase>=2.5f){GameController.Interface.show_group("game_level"); next_EV();}
   }
   /// <summary>
   /// Boss death sequence, 4 s long, run only while the hero exists. EV.Position was set by
   /// add_EV_boss_dead to the boss position plus half a unit in x and z. It plays the death sound
   /// and pans the camera to the boss within 0.5 s. For 2 s it pops random jelly and hit effects
   /// while chipping at the boss's life. At 2.5 s it explodes and destroys the body parts, and at 4
   /// s it restores the HUD and queues follow-up checks.
   /// </summary>
   void EV_boss_dead(){
     if (GameController.GAME.level.heroT) {
     float phase = EV.phase;

    if (phase==0f) {
      GameController.GAME.play_sound(EV.TargetEnemy.isboss.sounds.start_dead,true,false);
      GameController.Interface.show_group(string.Empty);
      EV.TargetEnemy.OBJ.Animation.setframe(3f);
      if (EV.TargetEnemy.GetComponent<boss>().TM) EV.TargetEnemy.GetComponent<boss>().TM.gameObject.active = false;
      }
      
     EV.phase+=Time.deltaTime;
     Vector3 cv = GameController.GAME.level.heroT.position;;
     // t = phase·2 clamped, so the pan completes at 0.5 s. The camera itself is moved at the end
     // of the method, so it also follows on the frames where the boss is destroyed.
     cv = Vector3.Lerp(cv,EV.Position,Mathf.Clamp01(EV.phase * 2f));
     
     // One chance in 30 per frame. The blob lands at an angle within ±45° at 0.25–1 units, with
     // the z part scaled by 0.8. Integer Random.Range gives −45 to 44 degrees.
     if (Random.Range(0,30)==0){
       float RA = Random.Range(-45,45)* Mathf.Deg2Rad;
       float DIST = Random.Range(0.25f,1f);
       GameController.GAME.add_effect("jelly_bloob",EV.Position + new Vector3(Mathf.Sin(RA)*DIST,1f,Mathf.Cos(RA)*DIST*0.8f),1);
     }
     // phase2 counts down between hits. It starts at 0, so the first hit lands on the first frame.
     // Each hit resets it to 0.125–0.25 s and takes one life from the boss with 1-in-3 odds, until
     // phase passes 2.
     EV.phase2-=Time.deltaTime;
     if (EV.phase2<0f && EV.phase<2f) {
       GameController.GAME.add_effect("dead_effect", EV.Position + new Vector3(Random.Range(-1f,1f) ,2f, Random.Range(-1f,1f)),1);
       GameController.GAME.play_sound("hit_body",true,true);
       EV.phase2 = Random.Range(0.125f,0.25f);
       if (Random.Range(0,3)==0) EV.TargetEnemy.OBJ.substract_life(1);
     }
     
   if (phase<=2.5f && EV.phase>=2.5f) {
       GameController.GAME.play_sound(EV.TargetEnemy.isboss.sounds.end_dead,true,false);
     GameController.GAME.cam_shake = 1f;
     // 40 blobs: i 0–34 are small and i 35–39 big. The first five also leave a trail below the
     // boss.
     for(int i=0;i<40;i++){
       if(i<35){
         GameController.GAME.add_effect("kill_blob",EV.Position + new Vector3(Random.Range(-1f,1f),1f,Random.Range(-1f,1f)) ,2);
       } else {
         GameController.GAME.add_effect("kill_blob_big",EV.Position + new Vector3(Random.Range(-1f,1f),1f,Random.Range(-1f,1f)) ,2);
       }
       if (i<5) {
         GameController.GAME.add_effect("bloob_trail",EV.Position + new Vector3(Random.Range(-1f,1f),-2f,Random.Range(-1f,1f)),1);
       }
     }
     foreach(LevelObject o in EV.TargetEnemy.GetComponent<boss>().BODYOBJS){
     if (o != EV.TargetEnemy.OBJ){
       Destroy(o.gameObject);
     }
     }
     Destroy(EV.TargetEnemy.gameObject);
   }
   // Each add_EV(..., true) inserts at index 1, so the three run in reverse order of the calls:
   // EV_check_EPoint_targets, then EV_check_gates, then EV_check_hiders.
   if (phase<=4f && EV.phase>=4f) {
     GameController.Interface.show_group("game_level");
     add_EV("EV_check_hiders",true);
     add_EV("EV_check_gates",true);
     add_EV("EV_check_EPoint_targets",true);
     next_EV();
   }

     GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position, cv, Time.deltaTime*10f);
   }
   }
   /// <summary>
   /// Boss summon. It plays the attack frame and sound, and after 0.1 s spawns a random minion at
   /// EV.Position, hidden, and queues its reveal. The boss's stretch is set after next_EV, which
   /// works because EV still references the finished event.
   /// </summary>
   void EV_boss1_add_child(){
     float phase = EV.phase;
     if (phase==0f) {
       GameController.GAME.add_effect("boss1_add_child",EV.TargetEnemy.transform.position + new Vector3(0.5f,1f,1.75f),10);
       if (EV.TargetEnemy.OBJ.Animation) {
         EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.attack);
         GameController.GAME.play_sound(EV.TargetEnemy.isboss.sounds.attack,true,false);
       }
     }
     EV.phase+=Time.deltaTime;
     if (EV.phase>0.1f) {
       // RND is 0, 1 or 2 with equal odds: 0 keeps sucker, 1 gives mops, 2 gives spider.
       string child_name = "sucker"; int RND = Random.Range(0,3); if (RND==1) child_name = "mops"; if(RND==2) child_name = "spider";
       Enemy ene = GameController.GAME.add_obj(child_name,EV.Position).GetComponent<Enemy>();
       // A show_after that holds only the enemy itself is what EV_check_hiden_ene looks for. That
       // handler drops self entries first, finds the list empty and places the minion right away.
       ene.show_after.Add(ene.gameObject);
       GameController.GAME.level.ENES.Add(ene);
       ene.OBJ = ene.GetComponent<LevelObject>();
       ene.OBJ.SetPosition(EV.Position);
       ene.OBJ.enable_meshrender(false);
       // The stay frame is appended to the end of the queue, while the reveal goes to index 1 and
       // runs right after this event.
       add_EV_boss_stay_frame(EV.TargetEnemy);
       add_EV("EV_check_hiden_ene",true);
       EV.TargetEnemy.isboss.childs.Add(ene.gameObject);
       next_EV();
       EV.TargetEnemy.OBJ.switch_stretch = 1f;
     }
   }
   /// <summary>
   /// Returns the boss to its idle frame. EV_boss1_add_child appends it, so it runs after the
   /// minion's reveal.
   /// </summary>
   void EV_boss_stay_frame(){if (EV.TargetEnemy.OBJ.Animation) {EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.stay);} next_EV();}
   /// <summary>
   /// Fires at most one trigger per run. The first trigger in TRIGGERS order whose own cell, or any
   /// child's cell, holds an object named hero invokes its trigger_event, and the scan stops. The
   /// event finishes in the same frame.
   /// </summary>
   void EV_check_triggers(){
   foreach(trigger t in GameController.GAME.level.TRIGGERS){
     bool check = false;
     LevelObject obj = GameController.GAME.get_obj(t.transform.position,null);
     if (obj) {if (obj.name=="hero") check = true;}
     if (!check) {
       foreach(Transform tt in t.childs){
         obj = GameController.GAME.get_obj(tt.position,null);
         if (obj) {if (obj.name=="hero") {check = true;break;}}
       }
     }
     if (check) {t.trigger_event.Invoke();break;}
   }
   next_EV();
   }
   /// <summary>
   /// Waits 0.5 s, then shows the continue_daily group.
   /// </summary>
   void EV_show_continue_daily(){
     EV.phase+=Time.deltaTime;
     if (EV.phase>0.5f) {next_EV();GameController.Interface.show_group("continue_daily");}
   }
   /// <summary>
   /// After 0.5 s, reports the death with the last saved position through ANAL, except on the daily
   /// level or when the level has no name. Then it shows the dead screen with a click sound.
   /// </summary>
   void EV_show_dead_screen(){
     EV.phase+=Time.deltaTime;
     if (EV.phase>0.5f){
       if (GameController.GAME.level.name!="daily" && GameController.GAME.level.name!=string.Empty) GameController.ANAL.dead_on_level(GameController.GAME.level.name,GameController.Player.last_pos);
       next_EV();GameController.Interface.show_group("dead_screen"); GameController.GAME.play_sound("click",false,true);
       }
     }
   /// <summary>
   /// After 0.5 s, asks GameController.AdMob to show the ad for the dead_screen placement.
   /// </summary>
   void EV_show_dead_ad(){
     EV.phase+=Time.deltaTime;
     if (EV.phase>0.5f){GameController.AdMob.show_ad("dead_screen"); next_EV();}
     }
   /// <summary>
   /// Searches every active LevelObject in the scene, not only the level lists. It calls
   /// rebuild_wall or rebuild_hole on each one that has the matching component, and an object can
   /// have both. The event finishes in one frame.
   /// </summary>
   void EV_rebuild_walls_and_holes(){
     LevelObject[] AO = FindObjectsOfType(typeof(LevelObject)) as LevelObject[];
     foreach(LevelObject obj in AO){
       Wall wall = obj.GetComponent<Wall>();
       if (wall) wall.rebuild_wall();
       HoleTile hole = obj.GetComponent<HoleTile>();
       if (hole) hole.rebuild_hole();
     }
     next_EV();
   }
   /// <summary>
   /// Calls shuffle_content once on each crate in OBJS, then finishes.
   /// </summary>
   void EV_box_shuffle_content(){
     foreach(LevelObject OBJ in GameController.GAME.level.OBJS){
       Crate B = OBJ.GetComponent<Crate>();
       if (B) B.shuffle_content();
     }
     next_EV();
   }
   
   /// <summary>
   /// Handles the hero stepping onto a checkpoint floor object. On an opened checkpoint it saves
   /// the checkpoint and shows game_level. Otherwise it shows checkpoint_screen and holds the queue
   /// until that screen closes. With no hero, or with no checkpoint ever seen, it finishes at once.
   /// </summary>
   void EV_checkpoints(){
     if (GameController.GAME.level.heroT) {
       // Confirmed latches to true and is never cleared. If the hero steps off while the screen is
       // up, F is null and the one-shot at phase 0.1 is already past, so only the hold at 0.3 goes
       // on.
       Fobj F = GameController.GAME.get_Fobj(GameController.GAME.level.heroT.position,null);if (F && F.is_checkpoint) EV.Confirmed = true;
       if (EV.Confirmed){
       float phase = EV.phase;
       EV.phase+=Time.deltaTime * 1.5f;
       // With the timer at 1.5×, 0.1 is reached after about 0.067 s, and the opened-or-not choice
       // is made once.
       if (phase<=0.1f && EV.phase>=0.1f){
         if (F.is_checkpoint.opened) {GameController.Player.set_checkpoint(); GameController.Interface.show_group("game_level");} else GameController.Interface.show_group("checkpoint_screen");
       }
       // Pinning phase back to 0.3 keeps the 0.1 test from firing again while waiting. The event
       // ends on the first frame the current group is not checkpoint_screen.
       if (EV.phase>0.3f) {if (GameController.Interface.cur_group!="checkpoint_screen")next_EV();EV.phase = 0.3f;}
       } else {next_EV();}
     } else {next_EV();}
   }
   
   /// <summary>
   /// Turns flagged broken floor into holes. A place flagged by a move, a push or an explosion
   /// collapses only when its cell is empty. If something still stands on it, check stays set and
   /// the place is tried again on a later run.
   /// </summary>
   void EV_check_broken_places(){
     foreach(Fobj f in GameController.GAME.level.BROKEN_PLACE){
       if (f.check){
         if (!GameController.GAME.get_obj(f.transform.position,null)){
           GameController.GAME.play_sound("ground_break",false,true);
           GameController.GAME.add_obj("hole",f.transform.position).GetComponent<HoleTile>().add_this_hole();
           GameController.GAME.add_effect("dust_floor",f.transform.position + new Vector3(0f,1.5f,0f),5);
           Destroy(f.gameObject);
         }
       }
     }
     next_EV();
   }

  /// <summary>
  /// Drops enemies whose reveal conditions are met. add_EV starts this event at −0.5, and that
  /// exact value marks the first frame, the only one that scans. Enemies placed then are collected
  /// in E_list and animated together with the timer at 1.5×: visible at 0, fall sound at 0.4,
  /// landing at 0.5, done after 1, about 1 s in all. If no enemy qualifies, the event ends at once.
  /// </summary>
  void EV_check_hiden_ene(){
   if (EV.phase==-0.5f){
     foreach(Enemy ene in GameController.GAME.level.ENES){
       // show_after lists what must happen first. An entry counts as done when it is the enemy
       // itself, an opened PuzzleGate, or a victim that has found the hero. Destroyed entries are
       // pruned before the scan.
       if (ene.show_after.Count>0){
         ene.show_after.RemoveAll(delegate(GameObject go){ return go==null;});
         List<GameObject> GOS = new List<GameObject>();
         foreach(GameObject GO in ene.show_after){
           if (GO==ene.gameObject) GOS.Add(GO);
           PuzzleGate gate = GO.GetComponent<PuzzleGate>(); 
           if (gate && gate.opened) GOS.Add(GO);
           victim victim = GO.GetComponent<victim>(); 
           if (victim && victim.find_hero) GOS.Add(GO);
         }
         // Removal is done after the scan because show_after cannot change inside its own foreach.
         foreach(GameObject GO in GOS) ene.show_after.Remove(GO);
         if (ene.show_after.Count==0) {
           bool check = false;
           // The enemy's old cell is freed before the landing spot is searched.
           GameController.GAME.grid_remove_obj(ene.OBJ.ToPosition, ene.OBJ);
           List<Vector3> VS = new List<Vector3>();
           for(int x=-1;x<2;x++){
             for(int z=-1;z<2;z++){
               VS.Add(ene.transform.position + new Vector3(x,0f,z));
             }
           }
           // The nine cells of the 3×3 block are shuffled. Unless fall_rnd_place is set, the
           // enemy's own cell is put first, so it lands where it hid if that cell is free.
           VS = ShuffleV3List(VS);
           if (!ene.fall_rnd_place) VS.Insert(0,ene.transform.position);
           foreach(Vector3 V in VS){
             if (!GameController.GAME.out_of_world(V)){
               // The first in-world cell that get_obj reports empty wins. If none is free, the
               // enemy is destroyed instead of revealed.
               if (!GameController.GAME.get_obj(V,ene.OBJ)) {
                 ene.OBJ.SetPosition(V);
                 check = true;
                 ene.OBJ.hide_from_get_obj = false;
                 break;
               }
             }
           }
           if (check){
             EV.E_list.Add(ene);
           } else {
             Destroy(ene.gameObject);
           }
         }
       }
     }
   }
   if (EV.E_list.Count>0){
   float phase = EV.phase;
   EV.phase+=Time.deltaTime *1.5f;
   foreach(Enemy ene in EV.E_list){
     if (phase<=0f && EV.phase>=0f) {
       ene.OBJ.hide_from_get_obj = false;
       ene.OBJ.enable_meshrender(true);
       // A cinematic enemy switches the level to cinematic mode, shows the cinematic group and
       // appends three EV_pause to the end of the queue. That adds a 0.6 s hold after everything
       // already queued.
       if(ene.cinematic) {
         GameController.GAME.level.cinematic_mod = true;
         GameController.Interface.show_group("cinematic");
         add_EV("EV_pause",false);
         add_EV("EV_pause",false);
         add_EV("EV_pause",false);
       }
       if (ene.OBJ.Animation) ene.OBJ.Animation.setframe(ene.anim.fall);
       }
     
    // These crossing tests sit inside the enemy loop, so the fall sound plays once per revealed
    // enemy, all on the same frame.
    if (phase<=0.4f && EV.phase>=0.4f) GameController.GAME.play_sound("bloob_fall",false,true);
    if (phase<=0.5f && EV.phase>=0.5f) {
       ene.OBJ.switch_stretch = 1f;
       if (ene.OBJ.Animation) ene.OBJ.Animation.setframe(ene.anim.stay);
     }
     // Other events can destroy enemies in E_list during the animation, and this check skips them.
     // The height reads show_ene at the raw timer, from −0.5 to 1.
     if (ene && ene.OBJ) ene.transform.position = ene.OBJ.ToPosition + new Vector3(0f,1f,1f) * GameController.GAME.curves.show_ene.Evaluate(EV.phase);
   }
   if (EV.phase>1f) {
     foreach(Enemy ene in EV.E_list){if(ene) ene.end_phase();}
     next_EV();
   }
   } else {next_EV();}
  }
  
  /// <summary>
  /// A sucker leaps onto its target and the two become a kraken. The timer runs at 3× until 1.2
  /// (0.4 s) and at 4× after that. The leap spans phase 0 to 1. At 1.2 the target and the sucker
  /// are destroyed and a kraken spawns on the target's cell. After 2 the event ends. If the target
  /// is already gone, the sucker's move is cancelled and the event ends.
  /// </summary>
  void EV_sucker_morphing(){
    if (EV.TargetEnemy.target) {
    float phase = EV.phase;
    // Redirects the sucker's pending move to the target's cell, so both the lerp below and the
    // kraken spawn use that cell.
    if (EV.phase==0f) {EV.TargetEnemy.OBJ.ToPosition = EV.TargetEnemy.target.GetComponent<LevelObject>().ToPosition; EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.attack); GameController.GAME.play_sound(EV.TargetEnemy.anim.attack_sound,false,false);}
    if (EV.phase>=1.2f){EV.phase+=Time.deltaTime*4f;} else {EV.phase+=Time.deltaTime*3f;}
    // Position = lerp from FromPosition to ToPosition with t clamped to 1, plus a hop read from
    // sucker_jump along (0, 1, 1).
    if (EV.TargetEnemy) EV.TargetEnemy.OBJ.transform.position = Vector3.Lerp(EV.TargetEnemy.OBJ.FromPosition, EV.TargetEnemy.OBJ.ToPosition,Mathf.Clamp01(EV.phase)) + new Vector3(0f,1f,1f) * GameController.GAME.curves.sucker_jump.Evaluate(EV.phase);
    
     // Faces the direction of travel while airborne. A move toward lower x uses start_scale, a
     // move toward higher x mirrors it, and equal x keeps the current facing.
     if (EV.TargetEnemy && EV.TargetEnemy.OBJ.turnable && EV.phase<1f){
      if (EV.TargetEnemy.OBJ.ToPosition.x<EV.TargetEnemy.OBJ.FromPosition.x){
        EV.TargetEnemy.OBJ.transform.localScale = EV.TargetEnemy.OBJ.start_scale;
      }
      if (EV.TargetEnemy.OBJ.ToPosition.x>EV.TargetEnemy.OBJ.FromPosition.x){
        EV.TargetEnemy.OBJ.transform.localScale = new Vector3(-EV.TargetEnemy.OBJ.start_scale.x,EV.TargetEnemy.OBJ.start_scale.y,EV.TargetEnemy.OBJ.start_scale.z);
      }
    }
    if (phase<=1.2f && EV.phase>=1.2f){
      // Only the From cell is cleared. V is captured before the destroys so the kraken can be
      // placed on the target cell.
      GameController.GAME.grid_remove_obj(EV.TargetEnemy.OBJ.FromPosition, EV.TargetEnemy.OBJ);
      
      Vector3 V = EV.TargetEnemy.OBJ.ToPosition;
      
      LevelObject t_obj = EV.TargetEnemy.target.gameObject.GetComponent<LevelObject>();
      // Setting life to 0 and hiding the target's animation covers the rest of this frame, because
      // Destroy takes effect only after the current update.
      if (t_obj && t_obj.life_enable){t_obj.life = 0;if (t_obj.Animation) t_obj.Animation.gameObject.active = false;}
      Destroy(EV.TargetEnemy.target.gameObject);
      Destroy(EV.TargetEnemy.gameObject);
      GameObject GO = GameController.GAME.add_obj("kraken",V);
      GO.GetComponent<LevelObject>().switch_stretch = 1f;
      GameController.GAME.add_effect("kill_blob",V + new Vector3(0f,1f,0f),10);
    }
    if (EV.phase>2f){
      if (EV.TargetEnemy.cinematic) add_EV_end_cinematic(EV.TargetEnemy);
      next_EV();
     }
    } else {
       // Cancel: ToPosition is reset to FromPosition, so the sucker stays where it is.
       EV.TargetEnemy.OBJ.ToPosition = EV.TargetEnemy.OBJ.FromPosition;
       if (EV.TargetEnemy.cinematic) add_EV_end_cinematic(EV.TargetEnemy);
       next_EV();
    }
  }
  /// <summary>
  /// Re-evaluates every hider. If none changes its hide state, the event ends at once. If any does,
  /// the timer starts at 0.01, and after about 0.24 s every enemy gets after_hider. The scan
  /// repeats each frame, so a further change restarts the wait.
  /// </summary>
  void EV_check_hiders(){
    foreach(hider h in GameController.GAME.level.HIDERS){
      bool was_hidden = h.hide;
      h.check_targets();
      if (was_hidden!=h.hide) {EV.phase = 0.01f;}
    }
    if (EV.phase>0f){
      EV.phase+=Time.deltaTime;
      if (EV.phase >0.25f) {
        foreach(Enemy ene in GameController.GAME.level.ENES){
          ene.after_hider();
        }
        next_EV();
      }
    } else {next_EV();}
  }
  /// <summary>
  /// Helicopter rescue at the evacuation point; it ends at once if the hero is gone or dead. With
  /// the timer at 1.2×, the copter flies in, its rope appears after 0.5 and the riders grab the
  /// rope from about 0.9. At 2 the timer holds while confirm_evacuation waits for an answer. If the
  /// player accepts, everyone is lifted away. If the player declines, the hero drops back onto the
  /// point and play resumes.
  /// </summary>
  void EV_start_evacuation(){
    if (GameController.GAME.level.heroO && GameController.GAME.level.heroO.life>0){
    copter_big copter = GameController.GAME.share_objs.copter_big.GetComponent<copter_big>();
    float phase = EV.phase;
    if (phase==0f){GameController.Interface.show_group(string.Empty);}
    // Up to 2, the timer is clamped to exactly 2. On the frame it first gets there (old phase
    // below 2), the victims following the hero are counted as rescued and the confirm dialog
    // opens. On later frames phase and EV.phase both equal 2, which the confirm check relies on.
    if (EV.phase<=2f){
        EV.phase+=Time.deltaTime *1.2f;
        if (EV.phase>2f) {
          EV.phase=2f;
          if (phase<2f)   {print ("X");
           foreach(victim v in GameController.GAME.level.VICTIMS){if (v.find_hero) {GameController.Player.evaq_victims.Add(v.OBJ.Vstart); GameController.Player.saved_lvl_victims++;}}
           GameController.Interface.show_group("confirm_evacuation");
          }
        }

      // Riders are the hero first, then each victim that follows the hero, in VICTIMS order.
      List<LevelObject> objs = new List<LevelObject>();
      objs.Add(GameController.GAME.level.heroO);
      foreach(victim v in GameController.GAME.level.VICTIMS){if (v.find_hero) {objs.Add(v.OBJ);}}
           
      
      // Riders pair up on rope nodes: offset alternates −1 and +1, and node steps down after each
      // pair. k 0 and 1 use node 6 on the left and right, k 2 and 3 use node 5, and so on.
      int offset = -1; int node = 6;
      for (int k=0;k<objs.Count;k++){
        // The start delay shrinks by 0.025 per rider. The hero (k 0) starts at 0.9 + 0.3 = 1.2,
        // the second rider at 1.175.
        float rider_delay = 0.3f - k *0.025f;
        if (EV.phase >=0.9f + rider_delay && phase<=0.9f+rider_delay) {
          // A one-shot random jitter per rider, reused by the x and z targets below.
          objs[k].rope_node_offset = new Vector3(Random.Range(-0.075f,0.075f),0f,Random.Range(-0.2f,0.2f));
             GameController.GAME.play_sound("throwing",false,true);
        }
        if (EV.phase>0.9f + rider_delay && EV.phase <1.6f+rider_delay){
          // Setting scale x to offset makes the left rider (−1) and the right rider (+1) mirror
          // each other.
          objs[k].transform.localScale = new Vector3(offset,1f,1f);
          
          float newX = Mathf.Lerp(objs[k].ToPosition.x, copter.rope[node].FlatPosition.x + offset*0.3f +  objs[k].rope_node_offset.x,Mathf.Clamp01((EV.phase - (0.9f+rider_delay)) * 1.75f));
          // Height falls by 0.1 per rider, so later riders are drawn lower: the hero at 3.45, the
          // second rider at 3.35.
          float newY = 2.25f + (12 - k)*0.1f; 
          
          float newZ = Mathf.Lerp(objs[k].ToPosition.z, copter.rope[node].FlatPosition.y + objs[k].rope_node_offset.z, Mathf.Clamp01((EV.phase - (0.9f+rider_delay)) * 2.6f));
          // z eases toward the rope node faster than x (factor 2.6 against 1.75). Z2 then adds the
          // copter_rope curve scaled by node·0.5, so riders on higher nodes are offset further.
          float Z2 = Mathf.Lerp(newZ, copter.rope[node].FlatPosition.y + objs[k].rope_node_offset.z + GameController.GAME.curves.copter_rope.Evaluate((EV.phase - (0.9f+rider_delay)) * 1.45f) * node * 0.5f, (EV.phase - (0.9f+rider_delay)) * 1.45f);
          objs[k].transform.position = new Vector3(newX,newY,Z2);
          
     // Once phase passes 1.3 plus the delay, the rider switches to frame 9 and faces opposite the
     // node's yaw. The stretch fires only on the frame the animation changes to 9.
     if (EV.phase>1.3f+rider_delay) {
       if (objs[k].Animation.frame != 9f) objs[k].switch_stretch = 1f;
       objs[k].Animation.setframe(9f);
       objs[k].transform.eulerAngles = new Vector3(0f, copter.rope[node].node.eulerAngles.y - 180f,0f);
      } else {
        objs[k].Animation.setframe(8f);
      }
        }
        // At the end of its window, each rider is attached to its rope node transform.
        if (EV.phase >=1.6f + rider_delay  && phase<=1.6f+rider_delay) {objs[k].rope_node = copter.rope[node].node;}
        offset+=2;
        if (offset>1) {offset = -1;node--;}
      }
      // The answer is read only while the timer is held at 2. A negative answer declines and
      // stores the hero's current drawn position for the fall back; a positive one accepts.
      // Setting 2.01 leaves the held branch so the timer advances again.
      if (EV.phase==2f && phase==2f && GameController.Interface.confirm!=0) {
        if (GameController.Interface.confirm<0) {
          EV.Confirmed = false;
          EV.Position = GameController.GAME.level.heroT.position;
        } else {
          EV.Confirmed = true;
        }
        GameController.Interface.show_group(string.Empty);
        EV.phase=2.01f;
      }
   
    } else {
      EV.phase+=Time.deltaTime *1.2f;
    }
    
    // The rope is hidden until 0.5, and copter.reset runs on the frame the rope turns on.
    if (EV.phase<=0.5f){copter.rope_root.gameObject.active = false;}else{
      if (!copter.rope_root.gameObject.active) copter.reset();
      copter.rope_root.gameObject.active = true;
    }
    float phase2 = EV.phase;
    // Hover sway: two sines at different rates, up to 0.3 in x and z, added to the copter path
    // read from the two evacuation curves.
    Vector3 add = new Vector3(Mathf.Sin(Time.time*1.7371f),0f,Mathf.Sin(Time.time)) * 0.3f;
    GameController.GAME.share_objs.copter_big.gameObject.active = true;
    GameController.GAME.share_objs.copter_big.position = GameController.GAME.level.heroO.ToPosition + new Vector3(GameController.GAME.curves.copter_evacuation_x.Evaluate(phase2),0f,GameController.GAME.curves.copter_evacuation_z.Evaluate(phase2)) + add;
    // The body yaw follows the x curve half a unit of phase ahead. It is scaled by −20 until phase
    // 1.5 and by 1.5 after that, minus five times the sway.
    if (phase2 + 0.5f<2f) {
      GameController.GAME.share_objs.copter_big.GetChild(0).transform.localEulerAngles = new Vector3(90f,GameController.GAME.curves.copter_evacuation_x.Evaluate(phase2+0.5f) * -20f - add.x * 5f,0f);
    } else {
      GameController.GAME.share_objs.copter_big.GetChild(0).transform.localEulerAngles = new Vector3(90f,GameController.GAME.curves.copter_evacuation_x.Evaluate(phase2+0.5f) * 1.5f - add.x * 5f,0f);
    }
    // The camera target leans up to two units in z, reached at phase 0.67. After 2 the branches
    // below replace it.
    Vector3 cam = GameController.GAME.level.heroO.ToPosition + new Vector3(0f,0f, Mathf.Clamp(EV.phase*3f,0f,2f));
    if (EV.phase>2f){
     if (EV.Confirmed)  {
       cam = (GameController.GAME.level.heroO.ToPosition + GameController.GAME.share_objs.copter_big.position)*0.5f + new Vector3(0f,0f,2f);
       }else {
         GameController.GAME.level.heroO.rope_node = null;
         GameController.GAME.level.heroT.eulerAngles = new Vector3();
         float phase3 = Mathf.Clamp01((EV.phase - 2f)*1.6f);
         // Declined: the hero lerps from the stored drawn position (plus up to 3 in z) back to its
         // cell over 0.625 of phase. It is held at height 6 until 90 % of the way, then gets the
         // idle animation with a stretch.
         GameController.GAME.level.heroT.position = Vector3.Lerp(EV.Position + new Vector3(0f,0f,phase3*3f), GameController.GAME.level.heroO.ToPosition,phase3);
         if (phase3<0.9f) {
           GameController.GAME.level.heroT.position = new Vector3(GameController.GAME.level.heroT.position.x,6f,GameController.GAME.level.heroT.position.z); 
           GameController.GAME.level.heroO.Animation.setframe(8f);
         }else{ 
           if (GameController.GAME.level.heroO.Animation.frame==8) GameController.GAME.level.heroO.switch_stretch = 1f;
           GameController.GAME.level.heroS.stay_anim(); 
         }
         // The z lead is clamp(6 − (phase − 1)·4, 0, 2): 2 at phase 2, falling to 0 by 2.5.
         cam = GameController.GAME.level.heroO.ToPosition + new Vector3(0f,0f, Mathf.Clamp(6f - (EV.phase-1f)*4f,0f,2f));
       }
    }
    // The follow speed is multiplied by 1 − clamp01(phase − 2), so after 2 the camera slows and
    // stops moving at 3.
    GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position, cam, Time.deltaTime *  5f * (1f - Mathf.Clamp01(EV.phase-2f)));
    
    // Loop volume rises with phase to 1 at 2, then falls from 1 at 2.2 to 0 at 3.2. It is 0 when
    // sound is off. Play restarts the loop only when it is not running.
    if (EV.phase<=2f) {
     if (GameController.Player.enable_sound){
       GameController.GAME.share_objs.copter_loop.volume = EV.phase * 0.5f;
       }else {
       GameController.GAME.share_objs.copter_loop.volume = 0f;
       } if (!GameController.GAME.share_objs.copter_loop.isPlaying) GameController.GAME.share_objs.copter_loop.Play();
     
     } else {
     if (GameController.Player.enable_sound){
       GameController.GAME.share_objs.copter_loop.volume = Mathf.Clamp01((3.2f) - EV.phase);
       } else {
       GameController.GAME.share_objs.copter_loop.volume = 0f;
       }
     }
     
    // After 3.2 the rescued victims are detached and destroyed. Within this block only the
    // declined branch calls next_EV; after an accepted rescue this handler itself never ends the
    // event.
    if (EV.phase>3.2f){
      GameController.GAME.share_objs.copter_loop.Stop();
      foreach(victim v in GameController.GAME.level.VICTIMS){
        if (v.find_hero){
          v.OBJ.rope_node = null;
          v.transform.eulerAngles = new Vector3();
          v.transform.position = v.OBJ.ToPosition;
          Destroy(v.gameObject);
        }
      }
      if (EV.Confirmed) {
        // The rope node is cleared right after this test, so check_rate_before_fin_screen runs
        // only once.
        if (GameController.GAME.level.heroO.rope_node) {GameController.Player.check_rate_before_fin_screen();}
        GameController.GAME.level.heroO.rope_node = null;
        GameController.GAME.level.heroT.eulerAngles = new Vector3();
        GameController.GAME.level.heroT.position = GameController.GAME.level.heroO.ToPosition; 
        GameController.GAME.level.heroT.gameObject.active = false;
        GameController.GAME.share_objs.copter_big.gameObject.active = false;
      }else {
        GameController.Interface.show_group("game_level");
        GameController.GAME.share_objs.copter_big.gameObject.active = false;
        next_EV();
        // Turns back on the three particle systems that EV_check_EPoint_targets switched off when
        // the hero stepped onto the point.
        Fobj F = GameController.GAME.get_Fobj(GameController.GAME.level.heroT.position,null);
        F.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
        F.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().enableEmission = true;
        F.transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>().enableEmission = true;
      }
    }
    } else {next_EV();}
  }
  /// <summary>
  /// Shows a newly unlocked evacuation point over about 3.3 s (timer at 1.2× from −0.5). The camera
  /// moves from where it was and reaches the point at phase 0.5. The point appears at 0.7 with a
  /// smoke sound. From 2.5 to 3 the camera blends back to the hero, and the event ends after 3.5.
  /// </summary>
  void EV_show_evacuation_point(){
    if (GameController.GAME.level.heroT){
    float phase = EV.phase;
    // −0.5 is the start value set by add_EV_show_evacuation_point, so the camera position is
    // stored once.
    if (phase==-0.5f){EV.Position = GameController.CamRoot.position;}
    EV.phase+=Time.deltaTime * 1.2f;
    Vector3 cam = GameController.GAME.level.heroT.position;
    if (EV.phase<1f){
      cam = Vector3.Lerp(EV.Position,EV.TargetTransform.position,Mathf.Clamp01(EV.phase * 2f));
      } else {
      // t = clamp01(2 − (phase − 2)·2) is 1 up to 2.5 and 0 at 3; for example, 0.5 at 2.75.
      cam = Vector3.Lerp(cam,EV.TargetTransform.position, Mathf.Clamp01(2f - (EV.phase - 2f)*2f));
      }
    GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position, cam, Time.deltaTime*10f);
    if (phase<=0.7f && EV.phase>=0.7f) {EV.TargetTransform.gameObject.active = true; GameController.GAME.play_sound("smoke_bomb_start",false,true); }
    if (EV.phase>3.5f) next_EV();
    } else {next_EV();}
  }
  
  /// <summary>
  /// For each evacuation point: while the point is hidden, its Targets list loses opened gates and
  /// victims that found the hero. Once the list is empty, a hidden point gets a reveal event. A
  /// hero within 0.1 of the point gets an evacuation appended and the point's three particle
  /// systems turned off. The event finishes in the same frame.
  /// </summary>
  void EV_check_EPoint_targets(){
  foreach(Fobj f in GameController.GAME.level.FOBJS){
    if (f.name=="evacuation_point"){
      // Destroyed targets are pruned first; this also happens for visible points.
      f.Targets.RemoveAll(
    delegate(UnityEngine.GameObject go){return go==null;}
   );
   // As in EV_check_hiden_ene, matches are collected and removed after the loop so Targets is not
   // modified during its foreach.
   if (!f.gameObject.active && f.Targets.Count>0){
   List<GameObject> GOS = new List<GameObject>();
     foreach (GameObject GO in f.Targets){
       LevelObject obj = GO.GetComponent<LevelObject>();
       if (obj) {
       PuzzleGate gate = GO.GetComponent<PuzzleGate>(); 
       if (gate && gate.opened) GOS.Add(GO);
       if (obj.name=="victim" && obj.GetComponent<victim>().find_hero) GOS.Add(GO);
       }
     }
     foreach (GameObject GO in GOS){f.Targets.Remove(GO);}
   }
      if (f.Targets.Count==0) {
        if (!f.gameObject.active) {
          add_EV_show_evacuation_point(f.transform);
        }
        if (GameController.GAME.level.heroT){
        if ((GameController.GAME.level.heroT.position - f.transform.position).magnitude<0.1f) {
          add_EV("EV_start_evacuation",false);
          
          f.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
          f.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
          f.transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>().enableEmission = false;
        }
        }
      }
    }
  }
  next_EV();
  }
  /// <summary>
  /// Updates burning floor tiles; UV frame 2 is the burning state that EV_check_burning_place
  /// reads. Tiles with Targets burn only while every battery_place target holds an object named
  /// battery, and go to frame 0 otherwise. Tiles without Targets step 0→1→2→0, one frame per run.
  /// One start sound plays for the loudest tile that just began burning.
  /// </summary>
  void EV_start_burning_place(){
    float max_vol = 0f;
    foreach(Fobj f in GameController.GAME.level.FOBJS){
    if (f.name=="burning_place"){
    if (f.Targets.Count>0){
      bool all_batteries_in = true;
      foreach(GameObject GO in f.Targets){
        Fobj f2 = GO.GetComponent<Fobj>();
        // Targets that are not battery places are ignored. An empty slot, or an occupant that is
        // not a battery, fails the check.
        if (f2 && f2.name=="battery_place"){
          LevelObject occupant = GameController.GAME.get_obj(GO.transform.position,null);
          if (!occupant || (occupant && occupant.name!="battery")) {all_batteries_in = false;break;}
        }
      }
      if (all_batteries_in){
        if (GameController.GAME.level.heroT && f.UvAnimator.frame!=2f){
          // Volume is 1 − distance/8, so it is silent at 8 units and counted only above 0.1 (under
          // 7.2 units). A tile 4 units away gives 0.5, played at 0.25. Tiles with Targets that
          // were already burning are not counted.
          float Vol = Mathf.Clamp01(1f-(f.transform.position - GameController.GAME.level.heroT.position).magnitude * 0.125f);
          if (Vol>max_vol && Vol>0.1f) max_vol = Vol;
        }
        f.UvAnimator.setframe(2f);
      } else {
        f.UvAnimator.setframe(0f);
      }
    } else {
      f.UvAnimator.frame++;if (f.UvAnimator.frame>2f) f.UvAnimator.frame = 0f;
      f.UvAnimator.setframe();
      if (f.UvAnimator.frame == 2f && GameController.GAME.level.heroT) {
        float Vol = Mathf.Clamp01(1f-(f.transform.position - GameController.GAME.level.heroT.position).magnitude * 0.125f);
        if (Vol>max_vol && Vol>0.1f) max_vol = Vol;
      }
    }
    }
    }
    if (max_vol>0f) GameController.GAME.play_sound_volume("burning_place_start",max_vol*0.5f);
    next_EV();
  }
  /// <summary>
  /// Damages whatever stands on a burning tile. An object with Npc 0 loses one life; any other Npc
  /// value loses all its life. skip_dmg, which EV_AI_start clears, limits each object to one hit
  /// per turn from this and from explosions.
  /// </summary>
  void EV_check_burning_place(){
    bool burn_more = false; bool damaged = false;
    foreach(Fobj f in GameController.GAME.level.FOBJS){
    if (f.name=="burning_place" && f.UvAnimator.frame==2f){
      LevelObject obj = GameController.GAME.get_obj(f.transform.position,null);
      if (obj && !obj.skip_dmg){
         obj.skip_dmg = true;
         if (obj.life_enable){
         if (obj.Npc==0) {obj.substract_life(1);} else {obj.substract_life(obj.life);}
         damaged = true;
         
         if (obj.bang_on_death && obj.life <1) burn_more = true;
         }
       // Burnable objects are set alight with skip_burning_dmg set. On its next run,
       // EV_check_burning spends that flag instead of dealing a second hit.
       if (obj.burnable) {obj.skip_burning_dmg = true;obj.burning = true;}
      }
    }
    }
    // Both inserts go to index 1, so EV_bangs_on_death, added second, runs before
    // EV_check_npc_lifes.
    if (damaged){add_EV_check_npc_lifes(true);}
    
    if(burn_more){add_EV("EV_bangs_on_death",true);}
    next_EV();
  }

/// <summary>
/// Holds the queue until the subject's phase_obj_from_box reaches exactly 0.
/// </summary>
void EV_phase_obj_from_box(){if (EV.Subject.phase_obj_from_box==0f)next_EV();}

   /// <summary>
   /// Shows the aim of the current hero item if the item has one and is enabled, then finishes in
   /// the same frame.
   /// </summary>
   void EV_show_aims(){
     if (GameController.GAME.level.heroS && GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].AIM && GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].enable) GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].AIM.show_aim();
                 next_EV();
   }

   /// <summary>
   /// Re-checks puzzle state: batteries first, then gates, and a gate that opens appends
   /// EV_check_hiders. A closed gate standing on a burning tile forces that tile to frame 0. A
   /// charging point is on (frame 1) while a battery sits beside it, and refills the jetpack when
   /// the hero stands on it.
   /// </summary>
   void EV_check_gates(){
     foreach(battery b in GameController.GAME.level.BATTERYS){ b.check_in_place(false);}
     foreach(PuzzleGate g in GameController.GAME.level.GATES){
        bool opened = g.opened;
        g.check_gate(false);
        if (!opened && g.opened) add_EV("EV_check_hiders",false);
     } 
     foreach(Fobj f in GameController.GAME.level.FOBJS){
       if (f.name=="burning_place"){
         LevelObject o = GameController.GAME.get_obj(f.transform.position,null);
         if (o) {
           PuzzleGate g = o.GetComponent<PuzzleGate>(); 
           if (g && !g.opened) {
             f.UvAnimator.setframe(0f);
           }
         }
       }    
     }
     foreach(Fobj f in GameController.GAME.level.CHARGINGPS){
      // The battery is looked for one unit lower in x than the charging point itself.
      LevelObject o = GameController.GAME.get_obj(f.transform.position-new Vector3(1f,0f,0f),null);
           if (o && o.name=="battery") {
         f.UvAnimator.setframe(1f);
         o = GameController.GAME.get_obj(f.transform.position,null);
         if (o && o==GameController.GAME.level.heroO){
             PlayerController h = GameController.GAME.level.heroS; int i = h.item_I("jetpack");
             // The refill happens only when the jetpack is below max and enabled, so standing on
             // the point does not repeat the effects on every check.
             if (h.items[i].count<h.items[i].maxcount &&  h.items[i].enable) {
               h.items[i].count = h.items[i].maxcount; 
               GameController.GAME.add_effect("energy",f.transform.position + new Vector3(0f,1f,0f),10);
               GameController.GAME.add_effect("add_jetpack",f.transform.position + new Vector3(0f,2f,0.5f),1);
               GameController.GAME.add_effect("add_plus",f.transform.position + new Vector3(-0.45f,2.1f,0.5f),1);
               GameController.GAME.play_sound("jetpack_charging",false,true);
               h.items[i].enable = true;
               h.update_indicators();
             }
         }
          } else {
            f.UvAnimator.setframe(0f);
          }
          }
                 next_EV();
   }

   /// <summary>
   /// Burn tick for explosive objects that have life. A burning one loses one life, unless it still
   /// carries skip_burning_dmg, which is cleared instead. Any explosive at zero life, burning or
   /// not, queues a life check and EV_bangs_on_death. The bang is inserted last at index 1, so it
   /// runs first.
   /// </summary>
   void EV_check_burning(){
                  bool burn_more = false;
     foreach(LevelObject obj in GameController.GAME.level.OBJS){
       if (obj.life_enable && obj.bang_on_death){
         if (obj.burning) {
           if (!obj.skip_burning_dmg) 
             {
               obj.substract_life(1);
             }  else 
             {
               obj.skip_burning_dmg = false;
             }   
     }
     if (obj.life<1) burn_more = true;
     }
     }
     
     if (burn_more){add_EV_check_npc_lifes(true);add_EV("EV_bangs_on_death",true);}
     next_EV();
     }
     
     
     /// <summary>
     /// Chain explosion: after 0.2 s, every explosive object with zero life explodes at once. Each
     /// blast flags broken floor in its 3×3 block and deals 2 damage to objects not yet hit this
     /// turn. It also ignites burnables and pushes its four side neighbours one cell outward. If
     /// that kills more explosives, the event queues itself again. Pushes queue EV_velocity, which
     /// is inserted last and so runs first.
     /// </summary>
     void EV_bangs_on_death(){
       EV.phase = Mathf.Clamp01(EV.phase + Time.deltaTime);
       
       if (EV.phase>0.2f){
       bool Velocable = false;
       bool burn_more = false;
       List<LevelObject> objs = new List<LevelObject>();
       foreach(LevelObject obj in GameController.GAME.level.OBJS){
         if (obj.life_enable && obj.life<1 && obj.bang_on_death) objs.Add(obj);
       }
       if (objs.Count>0) GameController.GAME.play_sound("bang",false,true);
       foreach(LevelObject o in objs){
         bang_effect(o.transform.position);
         // Destroy is deferred to the end of the frame, so o.transform can still be read below for
         // the blast area.
         Destroy(o.gameObject); 
         for(int x=-1;x<2;x++){
           for(int z =-1;z<2;z++) {
             if (!GameController.GAME.out_of_world(o.transform.position + new Vector3(x,0f,z))) {
               Fobj f = GameController.GAME.get_Fobj(o.transform.position + new Vector3(x,0f,z),null);
               if (f && f.name=="broken_place"){f.check=true;}
             }
             LevelObject hit_obj = GameController.GAME.get_obj(o.transform.position + new Vector3(x,0f,z),null);
             if (hit_obj) {
               if (!hit_obj.skip_dmg){ 
                 hit_obj.skip_dmg = true;
               
                 if (hit_obj.life_enable){
                 hit_obj.substract_life(2); 
                 if (hit_obj.bang_on_death && hit_obj.life<1) burn_more = true;
                 }
                 if (hit_obj.burnable) {hit_obj.burning = true;}
                 }
                // Only the four side neighbours are pushed; diagonal and centre cells take damage
                // only. V = (x, 0, z) points away from the blast, for example (−1, 0, 0) for the
                // −x neighbour, and get_arrow turns it into the step. The push happens only into a
                // free in-world cell.
                if ((x==-1 && z==0)|| (x==1 && z==0)|| (x==0 && z==-1)|| (x==0 && z==1)) {
                   if (!hit_obj.veloced && hit_obj.velocable){
                   Vector3 V = new Vector3(x,0f,z);
                   Vector3 Vec =GameController.get_arrow(V);
                   if (!GameController.GAME.get_obj(hit_obj.ToPosition + Vec,null) && !GameController.GAME.out_of_world(hit_obj.ToPosition + Vec)) {
                   hit_obj.FromPosition = hit_obj.ToPosition;
                   hit_obj.ToPosition = hit_obj.ToPosition + Vec;
                   hit_obj.veloced = true;
                   Velocable = true;
                   // grid_move_obj updates the grid now; the drawn position is animated later by
                   // EV_velocity.
                   GameController.GAME.grid_move_obj(hit_obj.FromPosition,hit_obj.ToPosition,hit_obj);
                   }
                 }
               }
             }
           }
         }
       }
       
       if (burn_more) {add_EV("EV_bangs_on_death",true);}
       if (Velocable) {add_EV("EV_velocity",true);}
       next_EV();
     }
     }
     /// <summary>
     /// Animates pushed objects (veloced, with ToPosition ≠ FromPosition) over about 0.17 s, with
     /// the timer at 6× and clamped to 1. The grid was already updated when the push was decided,
     /// so only transforms move here. Broken floor at both ends is flagged on the first frame. On
     /// the last frame the moves are committed and after_velocity queues EV_check_gates.
     /// </summary>
     void EV_velocity(){
     float phase = EV.phase;
     EV.phase = Mathf.Clamp01(EV.phase + Time.deltaTime*6f);
     foreach(LevelObject obj in GameController.GAME.level.OBJS){
        if (obj.ToPosition!=obj.FromPosition && obj.veloced){

        if (obj.Animation) obj.veloc_anim.Invoke();
     if (phase==0f) {
       Fobj f2 = GameController.GAME.get_Fobj(obj.FromPosition,null);
       if (f2 && f2.name=="broken_place"){f2.check=true;}
       f2 = GameController.GAME.get_Fobj(obj.ToPosition,null);
       if (f2 && f2.name=="broken_place"){f2.check=true;}
     }
     // Lerp from ToPosition to FromPosition by curve(1 − phase), so the curve is read backwards
     // across the move.
     obj.transform.position = Vector3.Lerp(obj.ToPosition, obj.FromPosition, GameController.GAME.curves.phase_veloc.Evaluate(1f-EV.phase));
     // Clamp01 makes phase reach exactly 1, so this equality fires on the last frame.
     if (EV.phase==1f) {
        obj.FromPosition = obj.ToPosition;
        obj.veloced = false;
     }
     }
     }
     if (EV.phase==1f){
       after_velocity();
       next_EV();
     }
     }
     /// <summary>
     /// Shared explosion visuals. cam_shake is added to rather than set, so several bangs in one
     /// frame stack their shake.
     /// </summary>
     private void bang_effect(Vector3 pos){
       GameController.GAME.add_effect("bang", pos + new Vector3(0f,2.5f,0f),6);
       GameController.GAME.add_effect("bang_small", pos + new Vector3(0f,2.5f,0f),4);
       GameController.GAME.add_effect("bang_trail", pos - new Vector3(0f,1f,0f),1);
       GameController.GAME.add_effect("bang_glow", pos + new Vector3(0f,1.25f,0f),5);
       GameController.GAME.add_effect("bang_wave", pos + new Vector3(0f,1f,0f),1);
       GameController.GAME.cam_shake+=0.5f;
     }
     /// <summary>
     /// A single explosion at EV.Position, resolved in one frame. It uses the same blast as
     /// EV_bangs_on_death, but pushes each side neighbour along the direction from the blast
     /// centre, and it always queues a life check. The insert order leaves EV_velocity first, then
     /// EV_bangs_on_death, then EV_check_npc_lifes.
     /// </summary>
     void EV_bang(){
       GameController.GAME.play_sound("bang",false,true);
       bang_effect(EV.Position);
       bool Velocable = false;
       bool burn_more = false;
       
       for(int x=-1;x<2;x++){
        for(int z=-1;z<2;z++){
          if (!GameController.GAME.out_of_world(EV.Position + new Vector3(x,0f,z))){
            Fobj f = GameController.GAME.get_Fobj(EV.Position + new Vector3(x,0f,z),null);
            if (f && f.name=="broken_place"){f.check=true;}
          }
          LevelObject hit_obj = GameController.GAME.get_obj(EV.Position + new Vector3(x,0f,z),null);
          if (hit_obj) {
            if (!hit_obj.skip_dmg){ 
            hit_obj.skip_dmg = true;
            
            if (hit_obj.life_enable){
            hit_obj.substract_life(2);
            if (hit_obj.bang_on_death && hit_obj.life<1) {burn_more = true;}
            }
            if (hit_obj.burnable) {hit_obj.burning = true;}
            }
            if ((x==-1 && z==0)|| (x==1 && z==0)|| (x==0 && z==-1)|| (x==0 && z==1)) {
              if (!hit_obj.veloced && hit_obj.velocable && Mathf.Abs(x)+Mathf.Abs(z)<1.5f){
                // Direction from the blast centre to the object's cell: a blast at (3, 0, 3) and
                // an object at (4, 0, 3) give (1, 0, 0) before get_arrow.
                Vector3 V = (hit_obj.ToPosition - EV.Position).normalized;
                Vector3 Vec = GameController.get_arrow(V);
                if (!GameController.GAME.get_obj(hit_obj.ToPosition + Vec,null) && !GameController.GAME.out_of_world(hit_obj.ToPosition + Vec)) {
                  hit_obj.FromPosition = hit_obj.ToPosition;
                  hit_obj.ToPosition = hit_obj.ToPosition + Vec;
                  hit_obj.veloced = true;
                  Velocable = true;
                  GameController.GAME.grid_move_obj(hit_obj.FromPosition,hit_obj.ToPosition,hit_obj);
                }
              }
            }
          }
        }
       }
       
       add_EV_check_npc_lifes(true);
       if (burn_more) {add_EV("EV_bangs_on_death",true);}
       
       if (Velocable) {add_EV("EV_velocity",true);}
       next_EV();
     }
     /// <summary>
     /// Removes dead objects in two waves. On its first frame it ends at once if no object with
     /// life is at zero. Otherwise, at 0.05 s it removes dead objects other than barrels and bang
     /// tanks. After 0.4 s it removes dead barrels and bang tanks, each explosive one queueing an
     /// EV_bang, so those blasts come after everything else has cleared.
     /// </summary>
     void EV_check_npc_lifes(){
       bool none_dead = false;
       // none_dead is computed only when phase is 0, the value add_EV_check_npc_lifes starts it
       // at. Later frames skip the scan and keep it false.
       if (EV.phase==0f){none_dead=true;foreach(LevelObject obj in GameController.GAME.level.OBJS){if (obj.life_enable && obj.life<1) {none_dead=false;break;}}}
       if (!none_dead){float phase = EV.phase;
       EV.phase+=Time.deltaTime;
       if ((phase<=0.05f && EV.phase>=0.05f) || EV.phase>0.4f) {
         bool wall_broken = false;
         foreach(LevelObject obj in GameController.GAME.level.OBJS){
           // && binds tighter than ||, so the second half reads: phase above 0.4 and the name is
           // barrel or bang_tank.
           if ((EV.phase<0.4f && obj.name!="barrel" && obj.name!="bang_tank" )||(EV.phase>0.4f && obj.name=="barrel" || (EV.phase>0.4f && obj.name=="bang_tank"))){
           if (obj.life_enable && obj.life<1){
             if (obj.bang_on_death) add_EV_bang(obj.transform.position,true);
             // The object is cleared from both grid cells it may occupy and moved far outside the
             // level. That keeps it off the grid and away from its cell for the rest of this
             // frame, before the deferred Destroy removes it.
             GameController.GAME.grid_remove_obj(obj.ToPosition, obj);
             GameController.GAME.grid_remove_obj(obj.FromPosition, obj);
             obj.ToPosition = new Vector3(10000f,0f,10000f);
             Destroy(obj.gameObject);
             if (obj.name=="wall") {wall_broken = true;}
           }
           }
         }
       // One wall sound per wave, however many walls break.
       if (wall_broken){
         GameController.GAME.play_sound("wall_break",true,true);
       }
       
       }
       }
       if (EV.phase>0.4f || none_dead){next_EV();}
       }
       
       /// <summary>
       /// Enemy attack, with the timer scaled by the enemy's attack_speed. boss1 spins a helper
       /// mesh and at 0.35 hits every cell of its aim chain. Other enemies lunge at Subject along
       /// attack_curve, strike at 0.3 and return to their cell after 0.4. If the aim no longer
       /// covers the target, an attack that has not reached 0.3 is dropped at once; one that has
       /// only finishes its lunge.
       /// </summary>
       void EV_ene_attak(){
       float phase = EV.phase;
       if (EV.TargetEnemy)
         {
           EV.phase+=Time.deltaTime * EV.TargetEnemy.anim.attack_speed;
         } else {
           EV.phase+=Time.deltaTime;
         }
       if (EV.TargetEnemy && EV.TargetEnemy.isboss){
         if (EV.TargetEnemy.isboss.name=="boss1"){
         if (phase==0f)
           {
            GameController.GAME.play_sound(EV.TargetEnemy.isboss.sounds.attack2,true,false);
           }
         if (phase>0.15f && phase<0.4f)
           {
             EV.TargetEnemy.isboss.help_mesh.active = true;
             // Spins at 3000 degrees per unit of phase, shown only between 0.15 and 0.4.
             EV.TargetEnemy.isboss.help_mesh.transform.localEulerAngles = new Vector3(90f,EV.phase* 3000f,0f);
           }
         if (phase<=0.35f && EV.phase>=0.35f)
           {
             Vector3 V = EV.TargetEnemy.transform.position + new Vector3(0.5f,0.5f,0.5f);
             Vector3 VD = new Vector3();
             bool Velocable = false;
             // Every part of every chain is tested. Living objects with Npc above −1 take the
             // enemy's damage, and burnables ignite with the grace flag set.
             foreach(Aim._chain ch in EV.TargetEnemy.AimIndicator.chain){
               foreach(Aim._chain_part cp in ch.Parts){
                 LevelObject hit_obj = GameController.GAME.get_obj(cp.PointTransform.position,null);
                 if (hit_obj){
                   if (hit_obj.life_enable & hit_obj.Npc>-1)
                     {
                       GameController.GAME.add_effect("dead_effect", cp.PointTransform.position + new Vector3(0f,1f,0f),1);
                       GameController.GAME.play_sound("hit_body",false,true);
                       hit_obj.substract_life(EV.TargetEnemy.damage);
                       GameController.GAME.add_effect(EV.TargetEnemy.OBJ.dead_effect, EV.TargetEnemy.transform.position + new Vector3(0f,1f,0f),1);
                     }
                   if (hit_obj.burnable){hit_obj.burning = true;hit_obj.skip_burning_dmg = true;}
                   print ("O "+hit_obj.name);
                   // The push direction depends on which side of the boss centre V the cell lies,
                   // by more than one unit. The z tests come last and override x, so a cell two
                   // units off on both axes is pushed in z.
                   if (cp.PointTransform.position.x +1f <V.x) VD = new Vector3(-1f,0f,0f);
                   if (cp.PointTransform.position.x -1f >V.x) VD = new Vector3(1f,0f,0f);
                   if (cp.PointTransform.position.z +1f <V.z) VD = new Vector3(0f,0f,-1f);
                   if (cp.PointTransform.position.z -1f >V.z) VD = new Vector3(0f,0f,1f);
                   
                   if(hit_obj.velocable || hit_obj.moveable){
                     print ("velocable ");
                     print(VD);
                   if (!GameController.GAME.out_of_world(hit_obj.ToPosition + VD) && !GameController.GAME.get_obj(hit_obj.ToPosition + VD,null)) {
                     hit_obj.FromPosition = hit_obj.ToPosition;
                     hit_obj.ToPosition = hit_obj.ToPosition + VD;
                     hit_obj.veloced = true;
                     GameController.GAME.grid_move_obj(hit_obj.FromPosition,hit_obj.ToPosition,hit_obj);
                     Velocable = true;
                     print ("veloced "+hit_obj.name);
                   }
                   }
                 }
               }
             }
             // The life check and EV_velocity both go to index 1, so EV_velocity, added second,
             // runs first.
             add_EV_check_npc_lifes(true);
             if (Velocable)
             {
               add_EV("EV_velocity",true);
             }

           }
         if (EV.phase>0.4f) {
           EV.TargetEnemy.isboss.help_mesh.active =false;
           next_EV();
         }
         }
       } else {
       // check_aimed is re-tested every frame, so this branch runs only while the aim still covers
       // the target.
       if (EV.Subject && EV.TargetEnemy && EV.TargetEnemy.AimIndicator.check_aimed(EV.TargetEnemy.target)){
         if (phase==0f) {
           // Position holds the offset from the enemy's cell to the target's, for example (1, 0,
           // 0) for a target one cell toward +x. attack_curve scales it for the lunge.
           EV.Position = EV.Subject.ToPosition - EV.TargetEnemy.OBJ.ToPosition;
           GameController.GAME.play_sound(EV.TargetEnemy.anim.attack_sound,false,false);
           // Faces the target: start_scale when the target is at lower x, mirrored when it is at
           // higher x.
           if (EV.TargetEnemy.transform.position.x  > EV.Subject.transform.position.x) EV.TargetEnemy.OBJ.transform.localScale = EV.TargetEnemy.OBJ.start_scale;
           if (EV.TargetEnemy.transform.position.x  <EV.Subject.transform.position.x) EV.TargetEnemy.OBJ.transform.localScale = new Vector3(-EV.TargetEnemy.OBJ.start_scale.x,EV.TargetEnemy.OBJ.start_scale.y,EV.TargetEnemy.OBJ.start_scale.z);
         }
         if (phase<=EV.TargetEnemy.anim.start_attack_time && EV.phase>=EV.TargetEnemy.anim.start_attack_time){
           
           EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.attack);
           EV.TargetEnemy.OBJ.switch_stretch = 1f;
           // The effect is offset by −0.5·scale.x, so mirroring the enemy moves the effect to the
           // other side.
           if (EV.TargetEnemy.anim.attak_effect!=string.Empty)GameController.GAME.add_effect(EV.TargetEnemy.anim.attak_effect, EV.TargetEnemy.transform.position + new Vector3(EV.TargetEnemy.transform.localScale.x*-0.5f,1f,-0.2f),10);
}
     EV.TargetEnemy.transform.position = EV.TargetEnemy.OBJ.ToPosition + EV.Position * EV.TargetEnemy.anim.attack_curve.Evaluate(EV.phase) + new Vector3(0f,0.1f,0f);
           if (phase<=0.3f && EV.phase>=0.3f){
     EV.TargetEnemy.OBJ.Animation.setframe(EV.TargetEnemy.anim.stay);
             if (EV.Subject.life_enable){EV.Subject.substract_life(EV.TargetEnemy.damage);
               GameController.GAME.add_effect(EV.Subject.dead_effect, EV.Subject.transform.position + new Vector3(0f,1f,0f),1);
               bool Velocable = false;
               // Knockback applies only for damage 2 or for bosses. The direction runs from the
               // enemy to the target, shifted by half a unit in x and z for bosses, passed through
               // get_arrow, and applied only into a free in-world cell.
               if (EV.TargetEnemy.damage==2 || EV.TargetEnemy.isboss){
                  Vector3 VD = (EV.Subject.ToPosition - EV.TargetEnemy.OBJ.ToPosition).normalized;
                  if (EV.TargetEnemy.isboss){
                    VD += new Vector3(0.5f,0f,0.5f);   
                  }
                  Vector3 Vec = GameController.get_arrow(VD);
                  if (!GameController.GAME.out_of_world(EV.Subject.ToPosition +  Vec) && !GameController.GAME.get_obj(EV.Subject.ToPosition + Vec,null)) {
                  EV.Subject.FromPosition = EV.Subject.ToPosition;
                  EV.Subject.ToPosition = EV.Subject.ToPosition + Vec;
                  EV.Subject.veloced = true;
                  GameController.GAME.grid_move_obj(EV.Subject.FromPosition,EV.Subject.ToPosition,EV.Subject);
                  Velocable = true;
                  }
               }
                add_EV_check_npc_lifes(true);
                if (Velocable) {add_EV("EV_velocity",true);}
               }
             }
           if (EV.phase>0.4f){
             EV.TargetEnemy.transform.position = EV.TargetEnemy.OBJ.ToPosition;
             if (EV.TargetEnemy.cinematic) add_EV_end_cinematic(EV.TargetEnemy);
             next_EV();
           }
         } else {
           // Aim lost: before the strike at 0.3 the attack is cancelled and the enemy snaps to its
           // cell. After the strike the lunge animation completes.
           if (EV.phase<=0.3f){
           if (EV.TargetEnemy) EV.TargetEnemy.transform.position = EV.TargetEnemy.OBJ.ToPosition;
           next_EV();
         } else {
           if (EV.TargetEnemy) {
           EV.TargetEnemy.transform.position = EV.TargetEnemy.OBJ.ToPosition + EV.Position * EV.TargetEnemy.anim.attack_curve.Evaluate(EV.phase) + new Vector3(0f,0.1f,0f);
           if (EV.phase>0.4f){
           EV.TargetEnemy.transform.position = EV.TargetEnemy.OBJ.ToPosition;

           next_EV();}
           } else {
           next_EV();
           }
         }
       }
       }
     }
     /// <summary>
     /// The hero uses the current item on EV.TargetTransform, facing the target, with its frame
     /// following the item's use curve. The jetpack flies the hero to the target over 1 s and puts
     /// it back on the grid there. Other items resolve at 0.3 s: the shotgun hits whatever is on
     /// the target cell, and the grenade queues an EV_bang there. The event ends on that same
     /// frame.
     /// </summary>
     void EV_hero_attak(){
     float phase = EV.phase;
     EV.phase+=Time.deltaTime;
     if (EV.TargetTransform.position.x<GameController.GAME.level.heroT.position.x) GameController.GAME.level.heroT.localScale = GameController.GAME.level.heroO.start_scale;
     if (EV.TargetTransform.position.x>GameController.GAME.level.heroT.position.x) GameController.GAME.level.heroT.localScale =  new Vector3(-GameController.GAME.level.heroO.start_scale.x,GameController.GAME.level.heroO.start_scale.y,GameController.GAME.level.heroO.start_scale.z);
     
     GameController.GAME.level.heroO.Animation.setframe(GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].use.Evaluate(EV.phase));
     if (GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].name=="jetpack") {
       if (phase==0f) {
         GameController.GAME.play_sound("jetpack",true,false);
         // The hero is off the grid for the whole flight, removed from both cells it may occupy,
         // and is added back only at the landing cell.
         GameController.GAME.grid_remove_obj(GameController.GAME.level.heroO.FromPosition,GameController.GAME.level.heroO);
         GameController.GAME.grid_remove_obj(GameController.GAME.level.heroO.ToPosition,GameController.GAME.level.heroO);
         GameController.GAME.level.heroO.ToPosition = EV.TargetTransform.position;
       }
       // The ground path is eased by phase_go, and the jetpack arc is added along (0, 1, 1).
       GameController.GAME.level.heroT.position = Vector3.Lerp(GameController.GAME.level.heroO.FromPosition,GameController.GAME.level.heroO.ToPosition,GameController.GAME.curves.phase_go.Evaluate(EV.phase)) + new Vector3(0f,1f,1f) * GameController.GAME.curves.jetpack.Evaluate(EV.phase);
       if (EV.phase<0.9f) {
         GameController.GAME.level.heroS.AUV_jet.gameObject.active = true;
         GameController.GAME.level.heroS.AUV_jet.setframe(Time.time*20f);
       } else {
         GameController.GAME.level.heroS.AUV_jet.gameObject.active = false;
       }
       if (EV.phase>1f) {
         GameController.GAME.level.heroO.SetPosition(EV.TargetTransform.position);
         GameController.GAME.grid_add_obj(GameController.GAME.level.heroO.ToPosition,GameController.GAME.level.heroO);
         GameController.GAME.level.heroS.add_item_count("jetpack",-1);
         // An empty jetpack switches the hero to item 0.
         if (GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].count<1) GameController.GAME.set_hero_item(0);
         GameController.GAME.level.heroO.switch_stretch = 1f;
         next_EV();
       }
     } else {
       bool Velocable = false;
     // Sound at 0.1: the shotgun uses the power-up sound while shotgun_powerUP has charges left,
     // and the grenade plays a throw.
     if (phase<=0.1f && EV.phase>=0.1f) {PlayerController.HeroItem IT = GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item]; if (IT.name=="shotgun"){if (IT.modifer=="shotgun_powerUP" && IT.modifer_count>0) {GameController.GAME.play_sound("shotgun_fire_pup",true,false);}else{GameController.GAME.play_sound("shotgun_fire",true,false);}} if(IT.name=="grenade") {GameController.GAME.play_sound("throwing",true,false);}}
     if (phase<=0.2f && EV.phase>=0.2f){
       
       GameController.GAME.add_effect("hero_shoot",GameController.GAME.level.heroT.position + new Vector3(GameController.GAME.level.heroT.localScale.x * -0.45f,1f,0f), 10);
       GameController.GAME.add_effect("hero_shoot2",GameController.GAME.level.heroT.position + new Vector3(GameController.GAME.level.heroT.localScale.x * -0.45f,1f,0f), 3);
       GameController.GAME.add_effect("glow",GameController.GAME.level.heroT.position + new Vector3(GameController.GAME.level.heroT.localScale.x * -0.45f,2f,0f), 3);
      } 
     if (phase<=0.3f && EV.phase>=0.3f){
       GameController.GAME.add_effect("dead_effect", EV.TargetTransform.position + new Vector3(0f,1f,0f),1);
       
       PlayerController.HeroItem IT = GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item];
       if (IT.name=="shotgun") {
       GameController.GAME.add_effect("gilz", GameController.GAME.level.heroT.position + new Vector3(0f,1f,0f),1);
         GameController.GAME.level.heroS.items[0].skip_reload = true;
         LevelObject O = GameController.GAME.get_obj(EV.TargetTransform.position,null);
         if (O && O.life_enable){
           // A powered shot deals 2 damage and pushes the target one cell away from the hero, into
           // a free in-world cell. The grid is updated with a remove and an add rather than
           // grid_move_obj. A plain shot deals 1.
           if (IT.modifer=="shotgun_powerUP" && IT.modifer_count>0) {
             O.substract_life(2);
             if (O.velocable){
               Vector3 Vec = (O.ToPosition - GameController.GAME.level.heroO.ToPosition).normalized;
               Vector3 Vec2 = GameController.get_arrow(Vec);
               if (!GameController.GAME.out_of_world(O.ToPosition +  Vec2) && !GameController.GAME.get_obj(O.ToPosition+Vec2,null)) {
                 GameController.GAME.grid_remove_obj(O.FromPosition,O);
                 GameController.GAME.grid_remove_obj(O.ToPosition,O);
                 O.FromPosition = O.ToPosition;
                 O.ToPosition = O.ToPosition + Vec2;
                 O.veloced = true;
                 GameController.GAME.grid_add_obj(O.ToPosition,O);
                 Velocable = true;
                 }
             }
           } else {
             O.substract_life(1);
           }
           add_EV_check_npc_lifes(true);
           if (Velocable) {add_EV("EV_velocity",true);}
           // Only an object not yet burning is ignited. The flame burst effects show only if the
           // shot has already brought it to zero life.
           if (O.burnable & !O.burning){
             if (!O.burning && O.life<1){
             for(int i=0;i<5;i++){
               GameController.GAME.add_effect("burning_glow", EV.TargetTransform.position + new Vector3(0.05f,1.75f,0.3f),1);
               GameController.GAME.add_effect("burning", EV.TargetTransform.position + new Vector3(0.05f,1f,0.3f),1);
             }
             }
             GameController.GAME.play_sound("burning_start",true,true);
             O.burning = true;
             O.skip_burning_dmg = true;
           }
         }
         // A shell is spent whether or not the shot hit anything with life.
         GameController.GAME.level.heroS.add_item_count("shotgun",-1);
       }
       if (GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].name=="grenade") {
         GameController.GAME.level.heroS.add_item_count("grenade",-1);
         if (GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].count<1) GameController.GAME.set_hero_item(0);
         add_EV_bang(EV.TargetTransform.position,true);
       }
     }
     if (EV.phase>0.3f){next_EV();}
     }
     }
     /// <summary>
     /// Closes a turn by calling end_phase on the hero, then on every object, every victim and
     /// every enemy, in that order. Finishes at once.
     /// </summary>
     void EV_AI_end(){
       
       if (GameController.GAME.level.heroS) GameController.GAME.level.heroS.end_phase();
       foreach(LevelObject obj in GameController.GAME.level.OBJS){obj.end_phase();}
       foreach(victim vic in GameController.GAME.level.VICTIMS){vic.end_phase();}
       foreach(Enemy ene in GameController.GAME.level.ENES){ene.end_phase();}
       next_EV();
       }
     /// <summary>
     /// Opens a turn. Clearing skip_dmg first is what lets each object take one hit per turn from
     /// burning tiles and explosions. Destroyed victims are dropped from the hero's followers
     /// before their start_phase runs.
     /// </summary>
     void EV_AI_start(){
       foreach(LevelObject obj in GameController.GAME.level.OBJS){obj.skip_dmg = false;}
       if (GameController.GAME.level.heroS) {
         GameController.GAME.level.heroS.start_phase();
         GameController.GAME.level.heroS.victims.RemoveAll(
    delegate(LevelObject obj){return obj==null;}
   );
         foreach(LevelObject vic in GameController.GAME.level.heroS.victims){vic.GetComponent<victim>().start_phase();}
       }
       foreach(Enemy ene in GameController.GAME.level.ENES){ene.start_phase();}
       GameController.GAME.skip_AI_start = false;
       next_EV();
     }
     /// <summary>
     /// Animates every object whose ToPosition differs from FromPosition over about 0.17 s, with
     /// the timer at 6× and clamped to 1. On the first frame it flags broken floor at both ends and
     /// picks the sounds. There is one random footstep if the hero or a victim moves. There is one
     /// splat if an object named ene moves within 5 units of the camera in x and z. Objects with
     /// Npc −1 or below use the enemy easing curve, and moves are committed on the last frame.
     /// </summary>
     void EV_move(){
     float phase = EV.phase;
     EV.phase = Mathf.Clamp01(EV.phase + Time.deltaTime*6f);
     bool step = false, hit= false;
     foreach(LevelObject obj in GameController.GAME.level.OBJS){
       if (obj.ToPosition!=obj.FromPosition) {
         if (phase==0f) {
           Fobj f2 = GameController.GAME.get_Fobj(obj.FromPosition,null);
           if (f2 && f2.name=="broken_place"){f2.check=true;}
           f2 = GameController.GAME.get_Fobj(obj.ToPosition,null);
           if (f2 && f2.name=="broken_place"){f2.check=true;}
           
           if (!step && obj.name=="hero") step = true;
           if (!step && obj.name=="victim") step = true;

           if (!hit && obj.name=="ene"){
             if(new Vector2(obj.ToPosition.x - GameController.CamRoot.position.x, obj.ToPosition.z - GameController.CamRoot.position.z).magnitude<5f) hit = true;
           }
         }
        if (obj.Animation) obj.walk_anim.Invoke();
        if (obj.Npc>-1) {
          obj.transform.position = Vector3.Lerp(obj.ToPosition, obj.FromPosition, GameController.GAME.curves.phase_go.Evaluate(1f-EV.phase));
        } else {
          obj.transform.position = Vector3.Lerp(obj.ToPosition, obj.FromPosition, GameController.GAME.curves.phase_go_ene.Evaluate(1f-EV.phase));
        }
        if (obj.turnable && EV.phase<1f){
        if (obj.ToPosition.x<obj.FromPosition.x){
          obj.transform.localScale = obj.start_scale;
        }
        if (obj.ToPosition.x>obj.FromPosition.x){
          obj.transform.localScale = new Vector3(-obj.start_scale.x,obj.start_scale.y,obj.start_scale.z);
        }
        }
        if (EV.phase==1f) {
          obj.FromPosition = obj.ToPosition;
        }
       }
     }
     // Random.Range(1,7) picks step_1 to step_6. step and hit are set only on the first frame, so
     // each sound plays once per move.
     if (step){GameController.GAME.play_sound("step_"+Random.Range(1,7).ToString(),true,true);}
     if (hit) {GameController.GAME.play_sound("bloob_fotstep",true,true);}
     if (EV.phase==1f) {
       next_EV();
     }
     }
     /// <summary>
     /// Inserted at index 1 while the calling event is still at the head, so the gate check runs
     /// right after it.
     /// </summary>
     void after_velocity(){add_EV("EV_check_gates",true);}
     
   /// <summary>
   /// Starts at −0.5, so the sequence waits 0.5 s before its first step.
   /// </summary>
   public void add_EV_level_01_end(){
     events._events _events = new events._events();
     _events.name = "EV_level_01_end";
     _events.phase = -0.5f;
     EventQueue.Add(_events);
   }
   public void add_EV_level_01_start(){
     events._events _events = new events._events();
     _events.name = "EV_level_01_start";
     EventQueue.Add(_events);
   }
   public void add_EV_boss_stay_frame(Enemy E){
     events._events _events = new events._events();
     _events.name = "EV_boss_stay_frame";
     _events.TargetEnemy = E;
    EventQueue.Add(_events);
   }
   public void add_EV_load_level(string lvl_name){
     events._events _events = new events._events();
     _events.name = "EV_load_level";
     _events.LevelName = lvl_name;
     EventQueue.Add(_events);
   }
   /// <summary>
   /// With first set, the event is inserted at index 1, right behind the running event, which needs
   /// a non-empty queue; otherwise it is appended. Several first inserts made during one handler
   /// run in reverse order. EV_check_hiden_ene starts at −0.5, the value that handler treats as its
   /// scan frame.
   /// </summary>
   public void add_EV(string EVstr, bool first){
     events._events _events = new events._events();
     _events.name = EVstr;
     if (_events.name=="EV_check_hiden_ene") _events.phase = -0.5f;
     if (first){
      EventQueue.Insert(1,_events);
     } else {
       EventQueue.Add(_events);
     }
   }
   public void add_EV_hero_attak(Transform target){
     events._events _events = new events._events();
     _events.name = "EV_hero_attak";
     _events.TargetTransform = target;
     EventQueue.Add(_events);
   }
   /// <summary>
   /// Same as add_EV with first set, except that it appends when the queue is empty, where index 1
   /// would be out of range.
   /// </summary>
   public void add_EV_check_npc_lifes(bool first){
     events._events _events = new events._events();
     _events.name = "EV_check_npc_lifes";
     if (first) {
       if (EventQueue.Count>0){
         EventQueue.Insert(1,_events);
       } else {
         EventQueue.Add(_events);
       }
     } else {
       EventQueue.Add(_events);
     }
   }   
   /// <summary>
   /// Inserted at index 1, so the attack runs right after the current event.
   /// </summary>
   public void add_EV_ene_attak(Enemy ENE, LevelObject target){
     events._events _events = new events._events();
     _events.name = "EV_ene_attak";
     _events.TargetEnemy = ENE;
     _events.Subject = target;
     EventQueue.Insert(1,_events);
   }
   public void add_EV_boss1_add_child(Enemy ENE, Vector3 pos){
     events._events _events = new events._events();
     _events.name = "EV_boss1_add_child";
     _events.TargetEnemy = ENE;
     _events.Position = pos;
    EventQueue.Insert(1,_events);
   }
   public void add_EV_phase_obj_from_box(LevelObject O){
     EV.name = "EV_phase_obj_from_box";
     EV.Subject = O;
     EventQueue.Insert(1,EV);
   }
   
   public void add_EV_show_evacuation_point(Transform evacuation_point){
     EV.name = "EV_show_evacuation_point";
     EV.TargetTransform = evacuation_point.transform;
     EV.phase = -0.5f;
     EventQueue.Insert(1,EV);
   }
   public void add_EV_boss_dead(Enemy E){
     EV.name = "EV_boss_dead";
     EV.TargetEnemy = E;
     EV.Position = E.transform.position + new Vector3(0.5f,0f,0.5f);
     // Every non-boss enemy is set to zero life so the life check queued below removes them.
     foreach(Enemy ene in GameController.GAME.level.ENES){if (!ene.isboss) ene.OBJ.life = 0;}
     EventQueue.Insert(1,EV);
     // Inserted at index 1, ahead of the boss event, so the dead minions are cleared before the
     // boss sequence starts.
     add_EV_check_npc_lifes(true);
   }
   /// <summary>
   /// With first set, the blast resolves right after the running event; otherwise it waits its turn
   /// at the end.
   /// </summary>
   public void add_EV_bang(Vector3 pos, bool first){
     events._events _events = new events._events();
     _events.name = "EV_bang";
     _events.Position = pos;
     if(first)
     {
       EventQueue.Insert(1,_events);
     } else {
     EventQueue.Add(_events);
     }
   }
   /// <summary>
   /// Placed right after the first EV_move in the queue, so the leap follows the move phase. If no
   /// EV_move is queued, the event is not added.
   /// </summary>
   public void add_EV_sucker_morphing(Enemy E){
     events._events _events = new events._events();
     _events.name = "EV_sucker_morphing";
     _events.TargetEnemy = E;
     Insert_after(_events,"EV_move");
   }
   public void add_EV_show_hiden_ene_focus(Enemy E){
     events._events _events = new events._events();
     _events.name = "EV_show_hiden_ene_focus";
     _events.TargetEnemy = E;
     EventQueue.Add(_events);
   }
   /// <summary>
   /// Adds nothing when a shake is already queued or running, so repeated calls do not stack
   /// shakes.
   /// </summary>
   public void add_EV_shake_closed_daily(){
     if (!EV_exist("EV_shake_closed_dail")){
       events._events _events = new events._events();
       _events.name = "EV_shake_closed_dail";
       EventQueue.Add(_events);
     }
   }
   /// <summary>
   /// Starts at −0.1, so the effects at 0.45 come 0.55 s after the event begins.
   /// </summary>
   public void add_EV_end_cinematic(Enemy E){
     events._events _events = new events._events();
     _events.name = "EV_end_cinematic";
     _events.TargetEnemy = E;
     _events.phase = -0.1f;
     EventQueue.Add(_events);
   }
   /// <summary>
   /// Builds a random order by drawing a uniformly chosen remaining element at each step, so every
   /// permutation is equally likely. It empties source, so callers use the returned list, as
   /// EV_check_hiden_ene does.
   /// </summary>
   public System.Collections.Generic.List<Vector3> ShuffleV3List(System.Collections.Generic.List<Vector3> source)
   {
   System.Collections.Generic.List<Vector3> TMP = new System.Collections.Generic.List<Vector3>();
   // count is read once because source shrinks inside the loop.
   int count = source.Count; int index;
        for (int i = 0; i < count; i++)
        {
                index = Random.Range(0,source.Count);
                TMP.Add(source[index]);
                source.RemoveAt(index);
        }
        return TMP;
   }
   
   /// <summary>
   /// A linear scan by name that includes the running event at index 0.
   /// </summary>
   public bool EV_exist(string STE){
     for(int i = 0;i<EventQueue.Count;i++){
       if (EventQueue[i].name==STE) return true;
     }
     return false;
   }
    public void Insert_after(events._events ev, string after){
      for(int i = 0;i<EventQueue.Count;i++){
        if (EventQueue[i].name==after){EventQueue.Insert(i+1,ev);break;}
      }
    }
  /// <summary>
  /// Ends the running event. It removes index 0 and sets loop so Update dispatches the next event
  /// in the same frame. EV keeps the removed event, so code after this call may still use it.
  /// </summary>
  public void next_EV(){
     loop = true;
     if (EventQueue.Count>0) EventQueue.RemoveAt(0);
   }
   
   /// <summary>
   /// State for one queued event; different handlers use the same fields for different purposes.
   /// </summary>
   [System.Serializable]
 public class _events{
   /// <summary>
   /// The dispatch key matched in control_events.
   /// </summary>
   public string name = string.Empty;
   /// <summary>
   /// Enemies revealed together by EV_check_hiden_ene.
   /// </summary>
   public List<Enemy> E_list = new List<Enemy>();
   /// <summary>
   /// Per-event timer that each handler advances at its own rate. It starts at 0 unless an adder
   /// starts it negative to delay the first step.
   /// </summary>
   public float phase; 
   /// <summary>
   /// Second timer, used by EV_boss_dead as the countdown between hits.
   /// </summary>
   public float phase2;
   public Transform TargetTransform;
   public Transform SecondTargetTransform;
   public Enemy TargetEnemy;
   public LevelObject Subject;
   /// <summary>
   /// Its meaning depends on the handler: the blast centre for EV_bang, a stored UI or camera
   /// position for the daily and evacuation handlers, the spawn cell for EV_boss1_add_child, and
   /// the lunge offset for EV_ene_attak.
   /// </summary>
   public Vector3 Position;
   /// <summary>
   /// The checkpoint latch in EV_checkpoints; the accepted-or-declined answer in
   /// EV_start_evacuation.
   /// </summary>
   public bool Confirmed;
   public Fobj FloorRef;
 /// <summary>
 /// The level that EV_load_level passes to load_level_go.
 /// </summary>
 public string LevelName; 
 }
 }
