/*
 * Pushes a theme's colors into materials and sets rain and ambient audio to match.
 * Inspector-filled groups pair Material slots with colors, and apply_theme writes each color into
 * its material, mostly under _TintColor, with back and shadow using _Color. Every renderer that
 * uses these Material objects changes at once. Inside a game it toggles the game's rain object and
 * swaps the ambient clip. Outside a game it looks for a scene object named rain instead.
 */
using UnityEngine;

public class color_theme : MonoBehaviour {

	[System.Serializable]
	public class ThemeMaterials{
		[Header("holes")]
		public Material water;
		public Material reflect;
		public Material holes_line;
		public Material holes_ground;
		[Header("walls")]
		public Material Wall1Material;
		public Material Wall2Material;
		public Material Wall3Material;
		public Material Wall4Material;
		public Material hider;
		[Header("back")]
		public Material back;
		public Material grid;
		[Header("other")]
		public Material shadow;
		public Material borders;
		[Header("main_menu")]
		public Material menu_reflect;
		public Material menu_water_line;
		}
	public ThemeMaterials Materials;
	[System.Serializable]
	public class _holes{
		public Color water_color;
		public Color reflect_color;
		public Color line_color;
		public Color ground_color;
		}
	public _holes holes;
	
	[System.Serializable]
	public class _walls{
		public Color Wall1Color;
		public Color Wall2Color;
		public Color Wall3Color;
		public Color Wall4Color;
		}
	public _walls walls;
	
	[System.Serializable]
	public class BackColors{
		public Color back;
		public Color grid;
		}
	public BackColors back;
	
	[Header("theme")]
	public AudioClip ambient;
	
	public Color shadows;
	
	public Color menu_water_line;
	
	[Range(0,1)]
	public float    ambient_volume = 1;
	
	public bool     rain;
	
	/////
	// Use this for initialization
	void Start () {
	
	
	}
	/////
	public void apply_theme(){
		
		// Multiplying a Color scales alpha too, so (1,1,1,1) becomes (0.5,0.5,0.5,0.5) for the
		// menu materials.
		Materials.menu_reflect.SetColor("_TintColor",holes.reflect_color*0.5f);
		Materials.menu_water_line.SetColor("_TintColor",menu_water_line*0.5f);
		
		Materials.water.SetColor("_TintColor",holes.water_color);
		Materials.reflect.SetColor("_TintColor",holes.reflect_color);
		
		Materials.holes_line.SetColor("_TintColor",holes.line_color);
		Materials.holes_ground.SetColor("_TintColor",holes.ground_color);

		Materials.Wall1Material.SetColor("_TintColor",walls.Wall1Color);
		Materials.Wall2Material.SetColor("_TintColor",walls.Wall2Color);
		Materials.Wall3Material.SetColor("_TintColor",walls.Wall3Color);
		Materials.Wall4Material.SetColor("_TintColor",walls.Wall4Color);
		// The hider copies Wall1Color's RGB with its alpha fixed at 0.5.
		Materials.hider.SetColor("_TintColor",new Color(walls.Wall1Color.r,walls.Wall1Color.g,walls.Wall1Color.b,0.5f));

		Materials.grid.SetColor("_TintColor",back.grid);
		Materials.back.SetColor("_Color",back.back);

		Materials.shadow.SetColor("_Color",shadows);
		
		// Borders derive from the shadow color with RGB halved and alpha 0.5, e.g. shadows
		// (0.4,0.2,0.2) gives (0.2,0.1,0.1,0.5).
		Materials.borders.SetColor("_TintColor",new Color(shadows.r*0.5f,shadows.g*0.5f,shadows.b*0.5f,0.5f));
		
		if(GameController.GAME){
			
			GameController.GAME.share_objs.rain.active = rain;
			
			if(ambient){
				GameController.GAME.audio.ambient.clip = ambient;
				GameController.GAME.audio.ambient.Play();
				// Volume starts at 0 while ambient_volume is stored as the ceiling in
				// max_ambient_volume. With no clip set, the ambient source is stopped.
				GameController.GAME.audio.ambient.volume = 0;
				GameController.GAME.audio.max_ambient_volume = ambient_volume;
				}else{
				GameController.GAME.audio.ambient.Stop();
					}

			}else{ //if not in game
				// Only the first child of the rain object is toggled, and nothing happens if no
				// object has that name.
				GameObject rn = GameObject.Find("rain");
				if(rn){
					rn.transform.GetChild(0).gameObject.active = rain;
						}
					}
		
		}
}
