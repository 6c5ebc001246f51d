/*************************
 *		DBVar
 *************************/

public class DBVar<T>
{
	private readonly string m_id;
	private readonly DBVarType m_type;
	private readonly T m_defaultValue;
		
	/*************************
	 *		CONSTRUCTOR
	 *************************/

	public DBVar(DBVarType p_type, int p_ID, T p_defaultValue) : this(p_type, p_ID.ToString(), p_defaultValue) { }
	/// <summary>
	/// The int constructor stores its number as text, so ID 7 is kept as "7".
	/// </summary>
	public DBVar(DBVarType p_type, string p_ID, T p_defaultValue) {
		this.m_type = p_type;
		this.m_id = p_ID;
		this.m_defaultValue = p_defaultValue;
	}
	
	/*************************
	 *		PROPERTIES
	 *************************/

	public string ID {
		get { return m_id; }
	}
	
	public DBVarType Type {
		get { return m_type; }
	}
	
	public T DefaultValue {
		get { return m_defaultValue; }
	}
	
	/***************
	 *	Overrides
	 ***************/

	public override string ToString() {
		// The type is appended after an underscore, so the same ID under two types prints
		// differently.
		return ID + "_" + Type;
	}
}
