/*
 * Holds the state a submitted-reports page binds to: the report list, a count label derived from
 * it, and an empty flag. Assigning the list also rebuilds the label.
 */
using branoza.Models.Reports;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using branoza.ResxFiles;

namespace EMkiNpIcsLgCaKYwkj
{
    class UserReportPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty handler so each setter can raise the event directly, even before any
        /// view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };


        List<UserReportModel> _ReportList;
        string _TotalNumber;
        bool _HasNoRecords;

        public UserReportPageViewModel()
        {
            // Goes through the setter, so TotalNumber starts as "0 " followed by the resource
            // text.
            ReportList = new List<UserReportModel>();
        }

        public List<UserReportModel> ReportList
        {
            get
            {
                return _ReportList;
            }
            set
            {
                _ReportList = value;
                // Rebuilt on every assignment. For example, three reports give "3 " plus
                // Resource.SubmittedReports. The value must not be null because Count is read.
                TotalNumber = _ReportList.Count.ToString() + " " + Resource.SubmittedReports;
                PropertyChanged(this, new PropertyChangedEventArgs("ReportList"));
            }
        }

        public string TotalNumber
        {
            get
            {
                return _TotalNumber;
            }
            set
            {
                _TotalNumber = value;
                PropertyChanged(this, new PropertyChangedEventArgs("TotalNumber"));
            }
        }

        public bool HasNoRecords
        {
            get
            {
                return _HasNoRecords;
            }
            set
            {
                _HasNoRecords = value;
                PropertyChanged(this, new PropertyChangedEventArgs("HasNoRecords"));
            }
        }



    }
}
