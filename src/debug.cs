/*
 * Draws a debug overlay with immediate-mode GUI around the hero's grid position, switched by
 * inspector flags. show_astar prints each cell's Score in a 13×13 window. Any ping flag lists each
 * cell's contents in a 17×17 window. print_dbg adds lines to a Text. switch_unlock_CP toggles the
 * player's checkpoint unlock flag and colors the given Image green when on and red when off.
 */
using UnityEngine;

using UnityEngine.UI;

public class debug : MonoBehaviour {
	public Text TXT;
	public bool ping_grid;
	public bool ping_grid_Fobj;
	public bool ping_box_content;
	public bool show_astar;
	public bool debug_txt;
	public bool daily_rnd;
	/////
	public void print_dbg(string T){
		// The newest message goes on top, and older lines are never trimmed.
		TXT.text = T + "\n " + TXT.text;
		}
	////
	// Use this for initialization
	void Start () {
	
	}
	/////
	public void set_debug_screen(){
		
		print ("set_debug_screen");
		
		}
	/////
	public void switch_unlock_CP(Image IM){
		// The Image color always follows the new flag value.
		if(!GameController.Player.unlock_checkpoints){
			GameController.Player.unlock_checkpoints = true;
			IM.color = Color.green;
					}else{
			GameController.Player.unlock_checkpoints = false;
			IM.color = Color.red;
					}
		}
	/////
	/////
	void OnGUI () {
	if(show_astar){
	// The empty full-screen box is drawn twice to deepen the backdrop behind the labels.
	GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
	GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
	if(GameController.GAME.level.heroT){	
	// Offsets run from -6 to 6, 13 per axis, around the hero's ToPosition.
	for(int M = - 6; M < 7; M ++){
		for(int V = - 6; V < 7; V ++){
		Vector3 pos = GameController.Cam.WorldToScreenPoint(GameController.GAME.level.heroO.ToPosition + new Vector3(M,0,V));
		Vector3 B = GameController.GAME.level.heroO.ToPosition + new Vector3(M,0,V);
		// Rounded world x and z are used directly as grid indices.
		int N = Mathf.RoundToInt(B.x);
		int T = Mathf.RoundToInt(B.z);

		// Cells off the grid are skipped, e.g. a hero at x=2 with M=-6 gives N=-4.
		if(N >- 1 & N < GameController.GAME.level.grid.GetLength(0) & T > - 1 & T < GameController.GAME.level.grid.GetLength(1)){
		GUI.color = new Color(1,1,1,1);
		// WorldToScreenPoint counts y from the bottom and GUI rects count from the top, hence
		// Screen.height - pos.y.
		GUI.Label(new Rect(pos.x - 5, - pos.y + Screen.height - 10,60,20),GameController.GAME.level.grid[N,T].Score.ToString());
		}

					}//for
			 	}//pos	
			}
			}//if astar enable
		
	// Any one of the three flags draws the contents view, with the same backdrop as above.
	if(ping_grid || ping_grid_Fobj || ping_box_content){
	GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
	GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
	if((GameController.GAME.level.heroT)){	
	// This view uses a wider window from -8 to 8, 17 per axis.
	for(int M = - 8; M < 9; M ++){
		for(int V = - 8; V < 9; V ++){
		Vector3 pos = GameController.Cam.WorldToScreenPoint(GameController.GAME.level.heroO.ToPosition + new Vector3(M,0,V));
		Vector3 B = GameController.GAME.level.heroO.ToPosition + new Vector3(M,0,V);
		int N = Mathf.RoundToInt(B.x);
		int T = Mathf.RoundToInt(B.z);

		if(N >- 1 & N < GameController.GAME.level.grid.GetLength(0) & T > - 1 & T < GameController.GAME.level.grid.GetLength(1)){
		GUI.color = new Color(1,1,1,1);
		
		// ping_box_content takes priority over ping_grid_Fobj, which takes priority over the plain
		// object list.
		if(ping_box_content){
				foreach (LevelObject OBJ in GameController.GAME.level.grid[N,T].objs){
						if(OBJ){
							Crate BX = OBJ.GetComponent<Crate>();
							if(BX){
								if(BX.content){
								// Each entry is shifted down 10 pixels per list index. IndexOf
								// returns the first match, so repeated entries share a row.
								GUI.Label(new Rect(pos.x - 15, - pos.y + Screen.height - 20 + GameController.GAME.level.grid[N,T].objs.IndexOf(OBJ)*10,40,20),BX.content.name);
								}else{
								GUI.Label(new Rect(pos.x - 15, - pos.y + Screen.height - 20 + GameController.GAME.level.grid[N,T].objs.IndexOf(OBJ)*10,40,20),"null");
									}
								}
							}
						}
		}else{
		
		// Empty Fobj entries are labeled "null" in the same stack.
		if(ping_grid_Fobj){
				foreach (Fobj FOBJ in GameController.GAME.level.grid[N,T].Fobjs){
						if(FOBJ){
								GUI.Label(new Rect(pos.x - 10, - pos.y + Screen.height - 20 + GameController.GAME.level.grid[N,T].Fobjs.IndexOf(FOBJ)*10,60,20),FOBJ.gameObject.name);
								}else{
								GUI.Label(new Rect(pos.x - 10, - pos.y + Screen.height - 20 + GameController.GAME.level.grid[N,T].Fobjs.IndexOf(FOBJ)*10,40,20),"null");
									}
						}
				}
		else{	
			
				// This is the plain ping_grid view, listing object names with the same stacking.
				foreach (LevelObject OBJ in GameController.GAME.level.grid[N,T].objs){
						if(OBJ){
								GUI.Label(new Rect(pos.x - 10, - pos.y + Screen.height - 20 + GameController.GAME.level.grid[N,T].objs.IndexOf(OBJ)*10,60,20),OBJ.gameObject.name);
								}else{
								GUI.Label(new Rect(pos.x - 10, - pos.y + Screen.height - 20 + GameController.GAME.level.grid[N,T].objs.IndexOf(OBJ)*10,40,20),"null");
									}
						}
						}//for each
				}// bx
				}

					}//for
			 	}//pos	
			}
			}//if any ping enable
		/////
		}
	}
