/*
 * Difficulty screen opened with a LevelConfig. Back returns to the world selection view, and Easy
 * starts an adventure from the config's stages plus the global mode, world and selected skin, then
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultChooseView : ViewBase<DifficultChooseView>
{
    public Button button_Back;
    public Button button_Easy;
    LevelConfig levelConfig;
    public void Open(LevelConfig levelConfig)
    {
        this.levelConfig = levelConfig;
        // Buttons are looked up and wired only while isInit is false, but levelConfig is replaced
        // on every call, so StartGame uses the latest one.
        if (!isInit)
        {
            button_Back = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            button_Easy = transform.Find("BodyPanel/Easy/Button").GetComponent<Button>();
            button_Back.onClick.AddListener(Event_Back);
            button_Easy.onClick.AddListener(StartGame);
        }
        base.Open();
    }
    public void Event_Back()
    {
        ViewBase<WorldSelectView>.Instance.Open();
        this.Close();
    }
    public void StartGame()
    {
        SingletonComponent<GameManager>.Instance.StartAdventure(Global.Mode, Global.World, levelConfig.Stages, Global.CurrentSelectSkin.ID);
        this.Close();
    }
}
