/*
 * Request giving a revision text, a description and whether the revision lock is on.
 */
namespace GalroVik.API.Dto.RequestModels
{
    public class RevLockRequestDto
    {
        public string Description { get; set; }
        public string Revision { get; set; }
        public bool HasRevLock { get; set; }
    }
}
