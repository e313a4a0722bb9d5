using System.Collections.Generic;

/// <summary>
/// A skill's "range(...)" argument: "range(random)", or int triples x, y, number (a pair counts
/// as number 1). As a centre the first cell is used; as a near range each entry is a direction
/// walked number steps from the centre.
/// </summary>
public class skill_range
{
	public bool _is_random;
	public List<skill_range_cell> _cells = new List<skill_range_cell>();

	public skill_range(RegFunctionInfo f)
	{
		List<int> numbers = new List<int>();
		for (int i = 0; i < f.functionParam.Count; ++i)
		{
			object param = f.functionParam[i];
			if (param is int)
				numbers.Add((int)param);
			else if ("random".Equals(param))
				_is_random = true;
		}
		for (int i = 0; i + 1 < numbers.Count; i += 3)
		{
			_cells.Add(new skill_range_cell(numbers[i], numbers[i + 1], i + 2 < numbers.Count ? numbers[i + 2] : 1));
		}
	}
}
