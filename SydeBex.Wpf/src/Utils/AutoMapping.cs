/*
 * Registers, as an AutoMapper profile, the maps between the GalroVik API DTOs and the SydeBex WPF
 * models, so one mapper can move data between API calls and client model objects. Most pairs use
 * ReverseMap and match members by name. The exceptions rename members, ignore them, set constants,
 * or keep what an existing destination object already holds. Those last maps are meant for mapping
 * onto an instance the caller already has. The aliases (Project, Door, sdto, mdto,
 * SystemCodeDetailDto) pick between same-named types in different namespaces.
 */
using AutoMapper;
using GalroVik.API.Dto;
using Project = SydeBex.Wpf.Models.Project;

using GalroVik.API.Dto.Project;
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Company;
using GalroVik.API.Dto.User;
using GalroVik.API.Dto.Revit;
using sdto = GalroVik.API.Dto.Screen;
using mdto = GalroVik.API.Dto.Models;
using sm = SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.Templates;
using GalroVik.API.Dto.RequestModels;
using Door = SydeBex.Wpf.Models.Door;
using SydeBex.Wpf.Models.Proxy;
using GalroVik.API.Dto.Models.Dto;
using SystemCodeDetailDto = GalroVik.API.Dto.ProducerBackOffice.SystemCodeDetailViewDto;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Every map is declared in the constructor, so a map exists only once a mapper configuration
    /// adds this profile. Mapping a type pair that is not declared here throws at run time.
    /// </summary>
    public class AutoMapping : Profile
    {
        public AutoMapping()
        {
            // DoNotValidate only exempts these source members from configuration validation
            // against source members. If Project has members with the same names, they are still
            // mapped.
            CreateMap<ProjectDto, Project>()
                .ForSourceMember(src => src.ManagementId, opt => opt.DoNotValidate())
                .ForSourceMember(src => src.ClassicProjectId, opt => opt.DoNotValidate())
                .ReverseMap();

            CreateMap<UserInProjectDto, Models.UserInProject>()
                .ForSourceMember(src => src.ProjectId, opt => opt.DoNotValidate())
                .ReverseMap();

            // ProjectCodeDetailDto is also mapped to CodeDetail further down. The destination type
            // given to Map decides which of the two maps runs.
            CreateMap<ProjectCodeDetailDto, Models.ProjectCodeDetail>()
                .ReverseMap();

            CreateMap<Models.ProjectDocument, ProjectDocumentDto>()
                .ReverseMap();

            // Id is renamed to ProjectDocumentId and ChangedDate to UpdatedDate; everything else
            // matches by name. ReverseMap reverses these simple member paths, so mapping a
            // DoorProjectDocument back sets Id and ChangedDate.
            CreateMap<Models.ProjectDocument, Models.DoorProjectDocument>()
                .ForMember(dest => dest.ProjectDocumentId,
                opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.UpdatedDate,
               opt => opt.MapFrom(src => src.ChangedDate))
                .ReverseMap();
            CreateMap<Models.DoorProjectDocument, DoorProjectDocumentDto>()
            .ReverseMap();
            CreateMap<Models.Proxy.DoorProjectDocumentRequestModel, DoorProjectDocumentRequestDto>()
                .ReverseMap();

            //Door
            CreateMap<Models.Door, DoorDto>();

            // The Door to DoorDto map above copies by name, but this direction writes only DoorQty
            // and D11Qty. Every other Door member keeps its current value. Mapping a DoorDto onto
            // an existing Door therefore updates just the two quantities. Mapping into a new Door
            // leaves everything else as the new instance starts.
            CreateMap<DoorDto, Models.Door>()
                .ForMember(dest => dest.DoorQty,
                    opt => opt.MapFrom(src => src.DoorQty))
                .ForMember(dest => dest.D11Qty,
                    opt => opt.MapFrom(src => src.D11Qty))
                .ForAllOtherMembers(x => x.UseDestinationValue());

            // When a HardwareDto is mapped to Hardware, the model's CreatedDate and ChangedDate
            // are left as they are rather than taken from the DTO.
            CreateMap<HardwareDto, Models.Hardware>()
                .ForMember(dest => dest.CreatedDate, opt => opt.Ignore())
                .ForMember(dest => dest.ChangedDate, opt => opt.Ignore())
               .ReverseMap();

            CreateMap<Models.DoorField, DoorFieldDto>()
                .ReverseMap();

            CreateMap<Models.AttachedProjectDocument, AttachedProjectDocumentDto>()
                .ReverseMap();

            CreateMap<Models.RoomType, RoomTypeDto>()
                .ReverseMap();
            CreateMap<Models.Revit, RevitDto>()
                .ReverseMap();
            CreateMap<Models.DoorTemplateStructure, DoorTemplateStructureDto>()
                .ReverseMap();
            CreateMap<Models.MasterDoorTemplate, MasterDoorTemplateDto>()
                .ReverseMap();
            CreateMap<MasterDoorTemplateStructureDto, Models.MasterDoorTemplateStructure>().ReverseMap();
            CreateMap<Models.LanguageHeader, LanguageHeaderDto>()
                .ReverseMap();

            CreateMap<Models.DoorStatus, DoorStatusDto>()
           .ReverseMap();

            //db model
            CreateMap<Models.DoorTemplateStructure, DoorHeaderFieldDto>()
           .ForMember(dest => dest.FieldName, opt => opt.MapFrom(src => src.FieldName))
           .ForMember(dest => dest.Header, opt => opt.MapFrom(src => src.Header));


            //DoorPackage
            CreateMap<Models.DoorPackage, DoorPackageDto>();

            // Mapping onto an existing DoorPackage keeps its D2 and D5 to D9 values. For
            // reference-type members, AutoMapper maps into the object already there instead of
            // replacing it. The model-to-DTO map above has no such rules.
            CreateMap<DoorPackageDto, Models.DoorPackage>()
                .ForMember(dest => dest.D2, opt => opt.UseDestinationValue())
                .ForMember(dest => dest.D5, opt => opt.UseDestinationValue())
                .ForMember(dest => dest.D6, opt => opt.UseDestinationValue())
                .ForMember(dest => dest.D7, opt => opt.UseDestinationValue())
                .ForMember(dest => dest.D8, opt => opt.UseDestinationValue())
                .ForMember(dest => dest.D9, opt => opt.UseDestinationValue());

            // DoorPackageTemplate and the other unqualified template types come from the Templates
            // namespace.
            CreateMap<DoorPackageTemplateDto,DoorPackageTemplate>().ReverseMap();
            //Mapping
            CreateMap<Models.DoorTemplateMapItem, DoorTemplateMetadataDto>()
                .ReverseMap();

            // The model's IsToExport and the DTO's IsExport differ in name, so they are paired
            // explicitly. The reverse map uses the same pairing.
            CreateMap<Models.ProjectViewMapping, ProjectViewMappingDto>()
            .ForMember(dest => dest.IsExport, opt => opt.MapFrom(src => src.IsToExport))
            .ReverseMap();


            // Url and SelectedDoorIds are not filled from the request model; they stay at whatever
            // the destination holds.
            CreateMap<ProjectCodeRequestModel, ProjectCodeDetailRequestModel>()
            .ForMember(dest => dest.Url, act => act.Ignore())
            .ForMember(dest => dest.SelectedDoorIds, act => act.Ignore())

            .ReverseMap();

            //Mapping Company
            CreateMap<CompanyDto, Models.Company>()
            .ForSourceMember(src => src.Departments, opt => opt.DoNotValidate())
             .ReverseMap();

            // Role is only exempted from source validation and still maps by name if CompanyUser
            // has a matching member.
            CreateMap<CompanyUserDto, Models.CompanyUser>()
            .ForSourceMember(src => src.Role, opt => opt.DoNotValidate())
            .ReverseMap();

            //Mapping User
            CreateMap<UserDto, Models.User>()
                .ForSourceMember(src => src.ImageUrl, opt => opt.DoNotValidate())
                .ForSourceMember(src => src.CompanyId, opt => opt.DoNotValidate())
                .ForSourceMember(src => src.DepartmentId, opt => opt.DoNotValidate())
                .ForSourceMember(src => src.CodeCompanyId, opt => opt.DoNotValidate())
                .ForSourceMember(src => src.VisibleOnlyToCompany, opt => opt.DoNotValidate())
                .ForMember(dest => dest.Company, act => act.Ignore())
                .ForMember(dest => dest.Password, act => act.Ignore())
                .ReverseMap();

            // This map runs one way only: no UserRole to UserRoleDto map is declared. Id is left
            // out of source validation.
            CreateMap<UserRoleDto, Models.UserRole>()
                .ForSourceMember(src => src.Id, opt => opt.DoNotValidate());

            CreateMap<Models.RoleText, RoleTextDto>().ReverseMap();

            // User is mapped both to UserDto and to BasicUserDetailsDto. The destination type
            // requested picks the shape.
            CreateMap<Models.User, BasicUserDetailsDto>().ReverseMap();

            //Screens
            CreateMap<Models.Screen, sdto.ScreenDto>()
            .ReverseMap();

            CreateMap<Models.ScreenDetail, sdto.ScreenDetailDto>().ReverseMap();
            CreateMap<sdto.ScreenTemplateDto, ScreenTemplate>().ReverseMap();
            //User
            CreateMap<TemplateUserDto, TemplateUser>().ReverseMap();

            CreateMap<Models.Revision, RevisionDto>()
                .ReverseMap();

            CreateMap<Models.OldRevisionLog, OldRevisionLogDto>()
               .ReverseMap();


            //SystemCode
            CreateMap<Models.SystemCode, SystemCodeDto>()
                .ReverseMap();

            // The mdto alias selects the LanguageDto from the Models DTO namespace.
            CreateMap<Models.Language, mdto.LanguageDto>()
                .ReverseMap();

            CreateMap<Models.Release, ReleaseDto>()
                .ReverseMap();

            CreateMap<Models.Item, ItemDto>()
                .ReverseMap();

            CreateMap<Models.SystemCodeDetail, SystemCodeDetailDto>()
                .ReverseMap();
            CreateMap<Models.HardwareProducer, HardwareProducerDto>().ReverseMap();
            //Hardwaregroup
            CreateMap<HardwarePackageDto, Models.HardwarePackage>()
                .ReverseMap();

            CreateMap<HardwarePackageTemplateDto, HardwarePackageTemplate>()
               .ReverseMap();

            //HardwareDetails
            CreateMap<Models.HardwarePackageDetails, HardwarePackageDetailsDto>();

            // Mapping onto an existing HardwarePackageDetails keeps its Hardware object and maps
            // into it. The model-to-DTO map above is a plain name match.
            CreateMap<HardwarePackageDetailsDto, Models.HardwarePackageDetails>()
                .ForMember(dest => dest.Hardware, opt => opt.UseDestinationValue());

            CreateMap<Models.Snapshot, SnapshotDto>().ReverseMap();
            CreateMap<Models.SnapshotDetail, SnapshotDetailDto>().ReverseMap();
            CreateMap<Models.Mappingconfig, MappingConfigDto>().ReverseMap();
            CreateMap<Models.SyncLog, SyncLogDto>().ReverseMap();
            CreateMap<Models.RevitDoorParameter, RevitDoorParameterDto>().ReverseMap();

            // Every CodeDetail built from a project code detail gets IsProjectCode true. This lets
            // project and system details share one type yet still be told apart. Invisible is
            // never taken from the DTO. A constant has no source member to reverse, so mapping
            // CodeDetail back to ProjectCodeDetailDto matches by name only.
            CreateMap<ProjectCodeDetailDto, Models.CodeDetail>()
             .ForSourceMember(src => src.ProjectId, opt => opt.DoNotValidate())
             .ForMember(dest => dest.IsProjectCode, opt => opt.MapFrom(o => true))
              .ForMember(dest => dest.Invisible, opt => opt.Ignore())
            .ReverseMap();
            ;


            // SystemCodeDetailDto is the alias for the back-office SystemCodeDetailViewDto. Its
            // details land in the same CodeDetail type as project details, but with IsProjectCode
            // set to false. Invisible is again left as the destination holds it. The producer,
            // checklist and system-code ids are exempted from source validation.
            CreateMap<SystemCodeDetailDto, Models.CodeDetail>()
            .ForSourceMember(src => src.SystemCodeId, opt => opt.DoNotValidate())
            .ForSourceMember(src => src.ProducerId, opt => opt.DoNotValidate())
            .ForSourceMember(src => src.ProducerArticleNo, opt => opt.DoNotValidate())
            .ForSourceMember(src => src.ChecklistId, opt => opt.DoNotValidate())
           .ForSourceMember(src => src.ChecklistId, opt => opt.DoNotValidate())
           .ForMember(dest => dest.IsProjectCode, opt => opt.MapFrom(o => false))
           .ForMember(dest => dest.Invisible, opt => opt.Ignore())
           .ReverseMap()
            ;
        }
    }
}
