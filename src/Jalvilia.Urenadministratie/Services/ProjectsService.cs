/*
 * Fetches the projects a user can book on and groups them by company, by project type, or under
 * one label for 'divers' requests. DoRequest stores the divers label on the instance before
 * running the base pipeline. GetParsedResult reads it back to choose each group key, so the two
 * must run in that order within one request. urlParams must be ProjectsUrlParams.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalvilia.Urenadministratie.Services
{
    public class ProjectsService : BaseService
    {
        protected const string UrlParameterProjectType = "soort";
        protected const string UrlParameterSearchItem = "zoekterm";
        /// <summary>
        /// Set by each DoRequest; null when the request is not divers.
        /// </summary>
        protected string diversProjectLabel { get; set; }

        public ProjectsService(bool deviceIsAndroid)
            : base(deviceIsAndroid)
        {
        }
        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            var serviceParams = urlParams as ProjectsUrlParams;
            this.diversProjectLabel = serviceParams.IsDivers ? serviceParams.ProjectTypeLabel : null;
            return await this.DoRequest<JsonProjectsResultWrapper>(urlParams);
        }
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            var result = base.GetTextualUrlParams(urlParams);
            var serviceParams = urlParams as ProjectsUrlParams;
            // Search only in non 'divers' projects
            if (serviceParams.IsDivers == false)
            {
                // The project type label goes lowercased under soort. The search term is added
                // only when it is non-empty.
                result.Add(ProjectsService.UrlParameterProjectType, serviceParams.ProjectTypeLabel.ToLower());
                if (string.IsNullOrEmpty(serviceParams.SearchItem) == false)
                {
                    result.Add(ProjectsService.UrlParameterSearchItem, serviceParams.SearchItem);
                }
            }
            return result;
        }
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            var projectsResult = jsonResponse as JsonProjectsResultWrapper;
            var projectsPerCompanyOrType = new Dictionary<string, List<ProjectItem>>();
            foreach (var projectData in projectsResult.Data)
            {
                // An entry with no project GUID is named after its company.
                var projectItem = new ProjectItem
                {
                    ProjectGuid = projectData.ProjectGuid,
                    CompanyGuid = projectData.CompanyGuid,
                    WorkCodes = BaseService.GetWorkCodes(projectData.WorkCodes),
                    ProjectName = string.IsNullOrEmpty(projectData.ProjectGuid) ? projectData.CompanyName : projectData.ProjectName,
                    ProjectId = projectData.ProjectId
                };
                // Key order is the divers label when set, else the company name, else the project
                // type. A non-divers entry with an empty company name and type "Intern" is filed
                // under "Intern", while for a divers request every entry shares the one label. A
                // null key makes the dictionary lookup throw, which the base reports as a parse
                // failure.
                var projectKey = string.IsNullOrEmpty(this.diversProjectLabel) ? (string.IsNullOrEmpty(projectData.CompanyName) ? projectData.ProjectType : projectData.CompanyName) : this.diversProjectLabel;
                if (projectsPerCompanyOrType.ContainsKey(projectKey))
                {
                    projectsPerCompanyOrType[projectKey].Add(projectItem);
                }
                else
                {
                    var newCompanyProjects = new List<ProjectItem>();
                    newCompanyProjects.Add(projectItem);
                    projectsPerCompanyOrType.Add(projectKey, newCompanyProjects);
                }
            }
            return new UserProjects { ProjectsPerCompanyOrType = projectsPerCompanyOrType };
        }
    }
}
