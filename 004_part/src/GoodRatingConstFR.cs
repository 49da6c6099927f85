/// <summary>
/// Holds the localized texts of the rate-the-app prompt: an abstract set of string getters with
/// French and English implementations. GoodRatingTool picks one of them from the current language.
/// </summary>
public abstract class GoodRatingConst
{
	
	public abstract string TITLE ();
	public abstract string MSG ();
	public abstract string BUTTON_NO ();
	public abstract string BUTTON_YES ();
	public abstract string BUTTON_NEVER ();
}

/// <summary>
/// French texts; GoodRatingTool uses this class when the current language is "french".
/// </summary>
public class GoodRatingConstFR : GoodRatingConst
{
	public GoodRatingConstFR ()
	{
	}

	#region implemented abstract members of ratingC

	public override string TITLE ()
	{
		return "Nous évaluer?";
	}

	public override string MSG ()
	{
		return "Si vous aimez ce jeu, merci de le noter !";
	}

	public override string BUTTON_NEVER ()
	{
		return "Non, merci";
	}

	public override string BUTTON_YES ()
	{
		return "Allons-y";
	}

	public override string BUTTON_NO ()
	{
		return "Me redemander plus tard";
	}

	#endregion
}

/// <summary>
/// English texts, used for every language other than "french".
/// </summary>
public class GoodRatingConstEN : GoodRatingConst
{
	public GoodRatingConstEN ()
	{
	
	}
	#region implemented abstract members of ratingC
	public override string TITLE ()
	{
		return "Rate us?";
	}

	public override string MSG ()
	{
		return "If you like this game, please rate it. Thanks !";
	}

	public override string BUTTON_NEVER ()
	{
		return "No, thanks";
	}

	public override string BUTTON_YES ()
	{
		return "Rate Now";
	}

	public override string BUTTON_NO ()
	{
		return "Remind me later";
	}
	#endregion
	
}
