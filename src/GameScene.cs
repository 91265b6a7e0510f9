/// <summary>
/// The screen the game is on; UIManager.BackBtnClick steps back by it.
/// </summary>
public enum GameScene
{
    Login,
    DifficultSelect,
    LevelSelect,
    Play
}
