/// <summary>
/// The fields of a drop-system CSV record, by their index in the parsed grid (see ExampleCSV).
/// </summary>
public enum CSVDropSystem
{
    Name,
    Silver,
    LootDrop,
    DropRate
}
