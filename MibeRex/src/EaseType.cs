/// <summary>
/// Defines the four-float easing function signature, an enum naming easing curves (fixed, linear,
/// then in/out/in-out variants per curve family), and an enter/exit update kind.
/// </summary>
public delegate float EaseDelegate(float t, float b, float c, float d);

public enum EaseType
{
	FixPos = 0,
	LinearTween,
	EaseInQuad,
	EaseOutQuad,
	EaseInOutQuad,
	EaseInCubic,
	EaseOutCubic,
	EaseInOutCubic,
	EaseInQuart,
	EaseOutQuart,
	EaseInOutQuart,
	EaseInQuint,
	EaseOutQuint,
	EaseInOutQuint,
	EaseInSine,
	EaseOutSine,
	EaseInOutSine,
	EaseInExpo,
	EaseOutExpo,
	EaseInOutExpo,
	EaseInCirc,
	EaseOutCirc,
	EaseInOutCirc,
}

public enum UPDATE_TYPE
{
	ENTER = 0,
	EXIT,
}
