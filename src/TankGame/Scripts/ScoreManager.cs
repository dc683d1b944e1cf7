//分数管理者
public class ScoreManager
{

    /// <summary>
    /// The score is kept as text ending in '|'. addScore adds up the integers before the first '|',
    /// so "0|" plus "7|x" gives "7|".
    /// </summary>
    string score = "0|";

    public ScoreManager()
    {

    }

    public string getScore()
    {
        return score.Split('|')[0];
    }

    public int addScore(string s)
    {
        int s_base = int.Parse(score.Split('|')[0]);
        int s_plus = int.Parse(s.Split('|')[0]);
        int result = s_base + s_plus;
        score = result + "|";

        return result;
    }
}
