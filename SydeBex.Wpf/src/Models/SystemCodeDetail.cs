/*
 * Plain record of one producer's entry under a system code; SystemCodeId holds the key and
 * SystemCode can hold the loaded object, and nothing in this type keeps the two in step.
 */
namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// A system code detail of a producer.
    /// </summary>
    public class SystemCodeDetail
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
        public SystemCode SystemCode { get; set; }
    }
}
