using System.Collections.Generic;

/// <summary>
/// Hands out one shared DBVar per ID and value type; a repeated ID returns the cached var, ignoring
/// the new type and default.
/// </summary>
public static class DBVarCreator
{
	private static Dictionary<string, DBVar<bool>> s_cachedVarsBool = new Dictionary<string, DBVar<bool>>();
	private static Dictionary<string, DBVar<int>> s_cachedVarsInt = new Dictionary<string, DBVar<int>>();
	private static Dictionary<string, DBVar<float>> s_cachedVarsFloat = new Dictionary<string, DBVar<float>>();
	private static Dictionary<string, DBVar<string>> s_cachedVarsString = new Dictionary<string, DBVar<string>>();

	public static DBVar<bool> GetOrCreateBool(DBVarType p_varType, string p_varID, bool p_default) {
		DBVar<bool> result;
		// Each value type has its own map, so one ID can exist as a bool and as an int at once.
		if(!s_cachedVarsBool.TryGetValue(p_varID, out result)) {
			result = new DBVar<bool>(p_varType, p_varID, p_default);
			s_cachedVarsBool.Add(p_varID, result);
		}
		return result;
	}

	public static DBVar<int> GetOrCreateInt(DBVarType p_varType, string p_varID, int p_default) {
		DBVar<int> result;
		if(!s_cachedVarsInt.TryGetValue(p_varID, out result)) {
			result = new DBVar<int>(p_varType, p_varID, p_default);
			s_cachedVarsInt.Add(p_varID, result);
		}
		return result;
	}
	
	public static DBVar<float> GetOrCreateFloat(DBVarType p_varType, string p_varID, float p_default) {
		DBVar<float> result;
		if(!s_cachedVarsFloat.TryGetValue(p_varID, out result)) {
			result = new DBVar<float>(p_varType, p_varID, p_default);
			s_cachedVarsFloat.Add(p_varID, result);
		}
		return result;
	}
	
	public static DBVar<string> GetOrCreateString(DBVarType p_varType, string p_varID, string p_default) {
		DBVar<string> result;
		if(!s_cachedVarsString.TryGetValue(p_varID, out result)) {
			result = new DBVar<string>(p_varType, p_varID, p_default);
			s_cachedVarsString.Add(p_varID, result);
		}
		return result;
	}
}
