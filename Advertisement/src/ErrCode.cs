    
/// <summary>
/// Holds integer result codes as public constants: zero means success, and the other codes sit in
/// separate ranges from 1 up to 1000.
/// </summary>
public class ErrCode
{
	public const int GAME_SUCCESS                   = 0;
	public const int GAME_ERROR_DB                  = 1;
	public const int GAME_NO_FRIEND_INFO            = 2;
    public const int GAME_INVALID_ID                = 3;

    public const int GAME_NOT_ENOUGH_MONEY          = 10;

	public const int GAME_SESSION_EXPIRED           = 100;

	public const int CASH_RECEIPT_ERROR				= 1000;
}
