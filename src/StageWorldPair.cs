/*
 * Serializable pair linking a stage asset to the world it is shown in.
 */
using System;

[Serializable]
public class StageWorldPair
{
	public Stage _stage;

	public World _world;
}
