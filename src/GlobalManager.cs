/*
 * Holds the game mode and game state for the whole program in one instance that survives scene
 * loads; each setter stores the new value and then raises its change event, so listeners read the
 * already updated property.
 */
using UnityEngine;
public delegate void GameModeChangeHandler();
public delegate void GameStateChangeHandler();
public class GlobalManager : MonoBehaviour {
	public static GlobalManager instance = null;
	public event GameModeChangeHandler eventOnGameModeChange;
	public event GameStateChangeHandler eventOnGameStateChange;
	public EGameMode m_eGameMode {get; private set;}
	public void SetGameMode(EGameMode a_eGameMode){
		this.m_eGameMode = a_eGameMode;
		if(eventOnGameModeChange != null){
			eventOnGameModeChange();
		}
	}
	void OnDestroy(){
	}
	public EGameState m_eGameState {get; private set;}
	public void SetGameState(EGameState a_eGameState){
		this.m_eGameState = a_eGameState;
		if(eventOnGameStateChange != null){
			eventOnGameStateChange();
		}
	}
	/// <summary>
	/// The first instance becomes the shared one and is kept across scenes; any later copy destroys
	/// its own game object.
	/// </summary>
	void Awake(){
		//check to see if an instance exists
		if(instance == null){
			instance = this; 
			DontDestroyOnLoad(gameObject);//To immortalize the singleton game object
		}else if(instance != this){//Destroy Self to prevent multiple instances
			Destroy(gameObject); 
		}
		eventOnGameModeChange+=HandleEventOnGameModeChange;
		eventOnGameStateChange+=HandleEventOnGameStateChange;
	}

	void HandleEventOnGameModeChange ()
	{
	}
	void HandleEventOnGameStateChange ()
	{
	}
	
}
