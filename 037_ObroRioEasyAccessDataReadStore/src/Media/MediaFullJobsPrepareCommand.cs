namespace ObroRio.EasyAccess.Data.ReadStore.Media
{
    using DataLayer.Repositories;
    using Model;

    /// <summary>
    /// Row shape for preparing full media jobs; MediaCode may be null, so callers must handle media
    /// that have no code.
    /// </summary>
    public class MediaFullJobsPrepareItem
    {
        public int Id
        {
            get;
            set;
        }

        public int? MediaCode
        {
            get;
            set;
        }

        public bool IgnoreMutationNumber
        {
            get;
            set;
        }

        public string DesignationCode
        {
            get;
            set;
        }

        public string DesignationName
        {
            get;
            set;
        }

        public string PersonGroup
        {
            get;
            set;
        }

        public string PersonFirstName
        {
            get;
            set;
        }

        public string PersonLastName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds a unit-of-work factory and exposes nothing more through the members shown here.
    /// </summary>
    public class MediaFullJobsPrepareQuery : IMediaFullJobsPrepareQuery
    {
        private readonly IUnitOfWorkFactory uowFactory;

        public MediaFullJobsPrepareQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }
    }
}
