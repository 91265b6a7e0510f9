/// <summary>
/// The difficulty buttons; the panel pops in and out as Share does.
/// </summary>
public class DifficultySelect : Share
{
    /// <summary>
    /// A difficulty button's handler: a difficulty whose previous one is not finished stays closed and
    /// names the one to finish first.
    /// </summary>
    public void OnDifficultBtnClick(string difficultyType)
    {
        Manager.Ins.CurrentDifficultyType = difficultyType;
        if (UIManager.Ins.LastDifficultIsOver())
        {
            UIManager.Ins.DifficultToLevel();
        }
        else
        {
            Manager.Ins.tips.Show("提示", "请先通关" + UIManager.Ins.GetLastDifficultName() + "难度");
        }
    }
}
