/// <summary>A unit bought in rows: once put down it offers a copy of itself next to it.</summary>
public interface IDuplicated
{
	void CheckForDuplicate();
}
