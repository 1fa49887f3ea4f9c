// Stand-in for the game's native calls: the group natives, working on the stand-in's peds.
namespace GTA.Native
{
    /// <summary>
    /// Only these three natives act here, on Ped objects rather than game handles, with groups as
    /// plain numbers.
    /// </summary>
    public enum Hash : ulong
    {
        GET_PED_GROUP_INDEX,
        SET_PED_AS_GROUP_MEMBER,
        REMOVE_PED_FROM_GROUP
    }

    public static class Function
    {
        public static void Call(Hash hash, params object[] arguments)
        {
            Run(hash, arguments);
        }

        public static T Call<T>(Hash hash, params object[] arguments)
        {
            return (T)Run(hash, arguments);
        }

        static object Run(Hash hash, object[] arguments)
        {
            Ped ped = (Ped)arguments[0];
            switch (hash)
            {
                case Hash.GET_PED_GROUP_INDEX: return ped.Group;
                case Hash.SET_PED_AS_GROUP_MEMBER: ped.Group = (int)arguments[1]; break;
                case Hash.REMOVE_PED_FROM_GROUP: ped.Group = 0; break;
            }
            return null;
        }
    }
}
