/// <summary>
/// Frame type bytes shared with the console program; endLine ends each frame.
/// </summary>
enum msg : byte
{
	WriteLine = 0,
	Write = 1,
	ChangeColor =2,
	ResetColors = 3,
	CloseText = 254,
	ResetCloseText = 253,
	Close = 255,
	endLine = 10
}
