// A task of an action scheme run outside battle (map events, items used from the inventory, cheats) on CharacterInfo records.
public abstract class AbstractActTask : IActTask
{
	private Log4Unity _logger;

	public AbstractActTask(ICharacter owner, ActionElement element)
	{
		this.owner = owner;
	}

	public ICharacter owner { get; private set; }

	protected Log4Unity logger
	{
		get
		{
			if (_logger == null)
			{
				_logger = Log4Unity.GetLogger(GetType());
			}
			return _logger;
		}
	}

	public abstract ELoadInfoMask Run(CharacterInfo[] targets);
}
