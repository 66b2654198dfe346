/// <summary>
/// A stage of the game (login, town, fight...): Game.ChangeStage leaves the current one and enters
/// the next; Game calls OnUpdate and OnGUI every frame and OnLevelLoaded when its scene is loaded.
/// </summary>
public interface IGameStage
{
    void OnEnter();
    void OnUpdate();
    void OnLeave();
    void OnGUI();
    void OnLevelLoaded();
}
