/// <summary>
/// Small helpers shared by game code.
/// </summary>
public static class FentetixCommon
{
	/// <summary>
	/// Shuffles the array in place (Fisher-Yates) with Unity's random generator.
	/// </summary>
	public static void Shuffle<T>(T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}

	/// <summary>
	/// True for a non-empty id made only of zeros and separators, such as the
	/// "00000000-0000-0000-0000-000000000000" a device reports when it withholds its id.
	/// </summary>
	public static bool IsAllZeros(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		bool sawZero = false;
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (c == '0')
			{
				sawZero = true;
			}
			else if (c != '-')
			{
				return false;
			}
		}
		return sawZero;
	}
}
