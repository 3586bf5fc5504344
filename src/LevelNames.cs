/// <summary>
/// Scene names kept as string constants: main menu, course editor, loading screen and environment.
/// </summary>
public class LevelNames
{

	public const string MainMenu = "Menu_Main";
	public const string CourseEditor = "CourseEditor";
	public const string LoadingScreen = "LoadingScreen";
	public const string Environment = "Environment";                                    

	
}
