public enum GAMEMODE {
  LEVEL,
  ENDLESS
}

public enum GAMESTATE {
  READY,
  PLAYGAME,
  STAGECLEAR,
  DEAD
}

/// <summary>
/// Index into SoundManager.sfx, in the same order.
/// </summary>
public enum SFX {
  BOUNCE
}

/// <summary>
/// Index into SoundManager.musics, in the same order.
/// </summary>
public enum MUSIC {
  MAIN
}
