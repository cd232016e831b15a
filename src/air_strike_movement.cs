/*
 * Flies an air-strike object from a tagged start point 300 units along world z, starting 1.5
 * seconds after spawn. On its first moving frame it kills tagged enemy soldiers one by one, then
 * sends 1000 damage to each "Enemy" object. It destroys itself after 8 seconds, even without a
 * Player.
 */
using UnityEngine;
using System.Collections;

public class air_strike_movement : MonoBehaviour {
	
	Transform player_trans;
	bool can_move;
	Transform start_pos_go;
	Vector3 final_pos;
	bool call_destruction;

	void Start(){
		if(GameObject.FindGameObjectWithTag("Player")){
			player_trans=GameObject.FindGameObjectWithTag("Player").transform;
			start_pos_go=GameObject.FindGameObjectWithTag("air_strike_start_pos").transform;
			// At 120 units per second the 300-unit trip takes 2.5 seconds, ending about 4 seconds
			// after spawn.
			final_pos=new Vector3(start_pos_go.position.x, start_pos_go.position.y, start_pos_go.position.z+300);
			transform.position=start_pos_go.position;
			transform.rotation=start_pos_go.rotation;
			
			if(Camera.main != null)
				Camera.main.SendMessage("play_air_strike_sound");
			
			Invoke ("make_runable",1.5f);
			
			Destroy (gameObject,8);
		
		}else{
			Debug.Log ("Player not found");
			Destroy (gameObject,8);
		}
	
	}

	void Update () {
		
		if(!can_move)
			return;
			
		if(player_trans != null){
			
			transform.position=Vector3.MoveTowards(transform.position, final_pos, 120*Time.deltaTime);
			
			
			// The flag makes the sweep start only once, on the first frame after make_runable.
			if(!call_destruction){
				call_destruction=true;
				StartCoroutine(destroy_all_enemies());
			}
			
			
		}
	
	}
	
	
	public void make_runable(){
		can_move=true;
	}
	
	
	
	public IEnumerator destroy_all_enemies(){
		GameObject[] enemy_soldiers=GameObject.FindGameObjectsWithTag("enemy_soldier");
		
		if(enemy_soldiers.Length>0){
			foreach(GameObject enemy_obj in enemy_soldiers){
				if(enemy_obj!=null)
					enemy_obj.SendMessage("die_with_air_strike");
				
				// The array is captured once, so the null check skips soldiers destroyed during
				// these 0.1-second waits.
				yield return new WaitForSeconds(.1f);
			}
		}
		
		GameObject[] enemy_infantry=GameObject.FindGameObjectsWithTag("Enemy");
		
		if(enemy_infantry.Length>0){
			foreach(GameObject bigger_objects in enemy_infantry){
				bigger_objects.SendMessage("damage",1000);
			}
		}
		
	}

}
