namespace GameStateManagement
{
	public enum GDMTTYPE
	{
		Default,
		Reference,
	};

}
