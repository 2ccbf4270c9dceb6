/*
 * Flattened view of one system code detail: ids for the system code, producer and checklist, plus
 * field name, header, descriptive text, a URL and the nested SystemCodeDto.
 */
namespace GalroVik.API.Dto.ProducerBackOffice
{
    public class SystemCodeDetailViewDto
    {
        public string Id { get; set; }
        public string SystemCodeId { get; set; }
        public string ProducerId { get; set; }
        public string ProducerArticleNo { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string ChecklistId { get; set; }
        public string FieldHeader { get; set; }
        /// <summary>
        /// Held alongside the SystemCodeId string; nothing here checks that the two match.
        /// </summary>
        public SystemCodeDto SystemCode { get; set; }
    }
}
