/*
 * Event arguments that carry a single eGameState value through the State property.
 */
using UnityEngine;
using System;

public class GameState : EventArgs 
{	
	// === Public Properties === 
	#region Public Properties 
	public eGameState State 
	{ 
		get 
		{
			return _gameState;
		}
		set 
		{
			_gameState = value;
		}
	}
	#endregion
	// === Properties === 
	#region Properties
	private eGameState _gameState;
	#endregion
} 
