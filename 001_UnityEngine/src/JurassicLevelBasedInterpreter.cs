/// <summary>
/// Evaluates a JavaScript expression with Jurassic after substituting the level numbers into its
/// text, and can check the type of the result.
/// </summary>
public class JurassicLevelBasedInterpreter : LevelBased.ILevelBasedInterpreter
{
    private Jurassic.ScriptEngine scriptEngine = new Jurassic.ScriptEngine();

    public JurassicLevelBasedInterpreter()
    {
    }

    public object ExecuteValue(string text,int level,int levelMax)
    {
        // levelMax is replaced first, because replacing level first would turn "levelMax" into,
        // say, "3Max"; any other "level" in the text is replaced as well.
        text = text.Replace("levelMax", levelMax.ToString()).Replace("level", level.ToString());
        object result = scriptEngine.Evaluate(text);
        return result;
    }

    public T ExecuteValue<T>(string text, int level, int levelMax)
    {
        object result = ExecuteValue(text, level, levelMax);

        if(result is T)
        {
            return (T) result;
        }

        // For example, asking for int when Jurassic returns a double throws here.
        throw new System.Exception("result "+(result!=null ? result.GetType().ToString() : "null" ) + " cannot be converted to "+typeof(T).Name);
    }
}
