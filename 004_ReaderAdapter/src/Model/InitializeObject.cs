/*
 * Holds the startup arguments for one reader session: the book code, user id, service type and a
 * service object. The properties only store and return their backing fields, with no checks. At
 * startup only the service matching the type is filled: serviceRed for PREVIEW, serviceMe for
 * ME_READER, serviceDallaRixService otherwise. The other two stay null, so consumers must pick the
 * field by appCodeTypeInfo.
 */
using System;

namespace ReaderAdapter.Model
{
    public class InitializeObject
    {
        private String _code;
        private String _userId;
        /// <summary>
        /// Holds the enum's zero value until set; startup stores PREVIEW when no type argument is
        /// given.
        /// </summary>
        private DorvoMex.Model.ReaderModel.APPCODE_TYPE _appCodeTypeInfo;
        private TornemexPortable.Tornemex.Framework.TornemexApplication _serviceRed;
        private TornemexPortable.Tornemex.Framework.TornemexMeApplication _serviceMe;
        private DallaRixService.LibraryService.ServiceV2 _serviceDallaRixService;

        public string code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
            }
        }

        /// <summary>
        /// Startup sets this to an empty string, not null, when no user id argument is passed.
        /// </summary>
        public string userId
        {
            get
            {
                return _userId;
            }

            set
            {
                _userId = value;
            }
        }

        public DorvoMex.Model.ReaderModel.APPCODE_TYPE appCodeTypeInfo
        {
            get
            {
                return _appCodeTypeInfo;
            }

            set
            {
                _appCodeTypeInfo = value;
            }
        }

        public TornemexPortable.Tornemex.Framework.TornemexApplication serviceRed
        {
            get
            {
                return _serviceRed;
            }

            set
            {
                _serviceRed = value;
            }
        }

        public TornemexPortable.Tornemex.Framework.TornemexMeApplication serviceMe
        {
            get
            {
                return _serviceMe;
            }

            set
            {
                _serviceMe = value;
            }
        }

        public DallaRixService.LibraryService.ServiceV2 serviceDallaRixService
        {
            get
            {
                return _serviceDallaRixService;
            }

            set
            {
                _serviceDallaRixService = value;
            }
        }
    }
}
