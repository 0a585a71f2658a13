namespace IAStorViewModel
{
    /// <summary>
    /// Where the storage driver leaves its acceleration-migration event flags (DWORD values set to
    /// 1), under HKEY_LOCAL_MACHINE.
    /// </summary>
    public static class OptaneRegistryFlags
    {
        public const string RootKeyName = @"SOFTWARE\IAStorUI\MigrationFlags";
    }
}
