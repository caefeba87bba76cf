namespace Entity
{
    /// <summary>
    /// The gacha list reply.
    /// </summary>
    public class UserGachaDto
    {
        [System.Serializable]
        public class UserGachaListInfo
        {
        }
    }
}
