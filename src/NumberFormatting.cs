/// <summary>
/// Names six number display styles, including zero-to-one and zero-to-one-hundred percentages.
/// </summary>
public enum NumberFormatting
{
	None,
	Float,
	FloatMultiplyByOneThousand,
	Int,
	PercentZeroToOne,
	PercentZeroToOneHundred
}
