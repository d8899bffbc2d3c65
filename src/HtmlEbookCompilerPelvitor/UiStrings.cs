/*
 * Returns the Korean text for the compiler's messages, window captions, buttons, labels and file
 * dialog filters, one static method per string with no state, so callers build their text by
 * calling and joining them. ProjectFileFilter alone takes part of its text from another class,
 * ProjectStorageService. The filters follow the Windows Forms "description|pattern" form.
 */
using System;
using HtmlEbookCompilerPelvitor.Services;

namespace HtmlEbookCompilerPelvitor
{
    /// <summary>
    /// Text shown by the compiler, its messages and its windows, one accessor a string. The
    /// WizardSummary parts each start a line of the summary that WizardForm joins with its values.
    /// </summary>
    public static class UiStrings
    {
        /// <summary>
        /// Messages for appended content that is too small, has no end marker, or has a length
        /// different from the one recorded.
        /// </summary>
        public static string AppendedPayloadLengthMismatch()
        {
            return "추가한 내용의 길이가 기록된 길이와 다릅니다.";
        }

        public static string AppendedPayloadMarkerMissing()
        {
            return "추가한 내용의 끝 표식을 찾을 수 없습니다.";
        }

        public static string AppendedPayloadTooSmall()
        {
            return "추가한 내용이 너무 작습니다.";
        }

        public static string BrowseEllipsisButton()
        {
            return "찾아보기...";
        }

        public static string BuildCreated()
        {
            return "전자책을 만들었습니다.";
        }

        /// <summary>
        /// Includes the leading dot, so it can be appended straight to a file name.
        /// </summary>
        public static string ExecutableExtension()
        {
            return ".exe";
        }

        /// <summary>
        /// The text before '|' is what the dialog lists; the pattern after it selects the files.
        /// </summary>
        public static string ExecutableFileFilter()
        {
            return "실행 파일 (*.exe)|*.exe";
        }

        public static string GeneratedEbookFileName()
        {
            // A complete file name, extension included, rather than a base name.
            return "ebook.exe";
        }

        public static string IconFileFilter()
        {
            return "아이콘 파일 (*.ico)|*.ico";
        }

        /// <summary>
        /// Licence messages: each rejection names one reason, from a missing key to a wrong
        /// computer, product, version, type, format, content or signature; LicenseValid is the one
        /// success text.
        /// </summary>
        public static string LicenseComputerMismatch()
        {
            return "이 컴퓨터의 라이선스 키가 아닙니다.";
        }

        public static string LicenseDataInvalid()
        {
            return "라이선스 키의 내용이 올바르지 않습니다.";
        }

        public static string LicenseFormatInvalid()
        {
            return "라이선스 키의 형식이 올바르지 않습니다.";
        }

        public static string LicenseMissing()
        {
            return "등록된 라이선스 키가 없습니다.";
        }

        public static string LicenseProductMismatch()
        {
            return "이 제품의 라이선스 키가 아닙니다.";
        }

        public static string LicenseSignatureInvalid()
        {
            return "라이선스 키의 서명이 올바르지 않습니다.";
        }

        public static string LicenseTypeInvalid()
        {
            return "정식 라이선스 키가 아닙니다.";
        }

        public static string LicenseValid()
        {
            return "라이선스 키가 확인되었습니다.";
        }

        public static string LicenseVersionMismatch()
        {
            return "이 버전의 라이선스 키가 아닙니다.";
        }

        /// <summary>
        /// Messages for a project missing its start page, output path, name or source folder, or
        /// whose source folder holds no files.
        /// </summary>
        public static string MainPageMissing()
        {
            return "시작 페이지가 선택되지 않았습니다.";
        }

        public static string OutputPathMissing()
        {
            return "출력 파일 경로가 없습니다.";
        }

        public static string ProductTitle()
        {
            return "전자책 제목";
        }

        public static string ProjectEnableSearch()
        {
            return "검색 사용";
        }

        public static string ProjectIsNull()
        {
            return "프로젝트가 없습니다.";
        }

        public static string ProjectNameMissing()
        {
            return "프로젝트 이름이 없습니다.";
        }

        public static string ProjectShowStatusBar()
        {
            return "상태 표시줄 표시";
        }

        public static string ProjectShowToolbar()
        {
            return "도구 모음 표시";
        }

        public static string RuntimeTemplateNotFound()
        {
            return "런타임 템플릿 HtmlEbookRuntime.exe를 찾을 수 없습니다.";
        }

        public static string SourceFolderMissing()
        {
            return "원본 폴더가 없습니다.";
        }

        public static string SourceNoFilesFound()
        {
            return "원본 폴더에 파일이 없습니다.";
        }

        /// <summary>
        /// Several patterns share one filter entry, separated by ';', so all five image types show
        /// together.
        /// </summary>
        public static string SplashBrowseFilter()
        {
            return "이미지 파일 (*.png;*.jpg;*.jpeg;*.gif;*.bmp)|*.png;*.jpg;*.jpeg;*.gif;*.bmp";
        }

        /// <summary>
        /// Counterpart of BuildCreated whose text marks the e-book as the free version.
        /// </summary>
        public static string TrialBuildCreated()
        {
            return "무료버전 전자책을 만들었습니다.";
        }

        /// <summary>
        /// The angle brackets are part of the text, pointing back here and forward in WizardNext.
        /// </summary>
        public static string WizardBack()
        {
            return "< 이전";
        }

        public static string WizardFinish()
        {
            return "마침";
        }

        /// <summary>
        /// Field labels of the wizard pages carry no colon, unlike the summary parts, which end in
        /// ": ".
        /// </summary>
        public static string WizardIconFile()
        {
            return "아이콘 파일";
        }

        public static string WizardMainPage()
        {
            return "시작 페이지";
        }

        public static string WizardNext()
        {
            return "다음 >";
        }

        public static string WizardOutputExe()
        {
            return "출력 파일";
        }

        public static string WizardPageOptions()
        {
            return "옵션";
        }

        public static string WizardPageOutput()
        {
            return "출력";
        }

        public static string WizardPageProject()
        {
            return "프로젝트";
        }

        public static string WizardPageSource()
        {
            return "원본";
        }

        public static string WizardPageSummary()
        {
            return "요약";
        }

        public static string WizardPasswordOption()
        {
            return "비밀번호 보호 사용";
        }

        public static string WizardProjectName()
        {
            return "프로젝트 이름";
        }

        public static string WizardSourceFolder()
        {
            return "원본 폴더";
        }

        public static string WizardSplashFile()
        {
            return "시작 화면 이미지";
        }

        /// <summary>
        /// The first summary part has no leading newline since it opens the summary; joining it, a
        /// project name and WizardSummaryTitle puts the name on the first line and the title label
        /// at the start of the second.
        /// </summary>
        public static string WizardSummaryLine()
        {
            return "프로젝트: ";
        }

        public static string WizardSummaryTitle()
        {
            return Environment.NewLine + "제목: ";
        }

        public static string WizardSummarySource()
        {
            return Environment.NewLine + "원본 폴더: ";
        }

        public static string WizardSummaryMain()
        {
            return Environment.NewLine + "시작 페이지: ";
        }

        public static string WizardSummaryOutput()
        {
            return Environment.NewLine + "출력 파일: ";
        }

        public static string WizardSummarySearch()
        {
            return Environment.NewLine + "검색: ";
        }

        public static string WizardSummaryPassword()
        {
            return Environment.NewLine + "비밀번호 보호: ";
        }

        public static string WizardSummaryToolbar()
        {
            return Environment.NewLine + "도구 모음: ";
        }

        public static string WizardSummaryStatusBar()
        {
            return Environment.NewLine + "상태 표시줄: ";
        }

        public static string WizardTitle()
        {
            return "새 프로젝트 마법사";
        }

        public static string MainNewButton()
        {
            return "새 프로젝트";
        }

        public static string MainOpenButton()
        {
            return "열기";
        }

        public static string MainSaveButton()
        {
            return "저장";
        }

        public static string MainEditButton()
        {
            return "편집";
        }

        public static string MainCompileButton()
        {
            return "컴파일";
        }

        /// <summary>
        /// MainRegisterButton and RegistrationRegisterButton return the same text but are separate,
        /// so the main window and the dialog can be relabelled independently.
        /// </summary>
        public static string MainRegisterButton()
        {
            return "등록";
        }

        /// <summary>
        /// MainForm uses this both as the project line's text and as the message when a command
        /// needs a project.
        /// </summary>
        public static string MainNoProject()
        {
            return "열린 프로젝트가 없습니다.";
        }

        /// <summary>
        /// Stands in the project line where the file path would be until the project is first
        /// saved.
        /// </summary>
        public static string MainUnsavedProject()
        {
            return "(저장되지 않음)";
        }

        /// <summary>
        /// Both halves are built from ProjectStorageService.ProjectExtension, so the listed pattern
        /// and the matched files always agree and follow any change to that extension.
        /// </summary>
        public static string ProjectFileFilter()
        {
            return "프로젝트 파일 (*" + ProjectStorageService.ProjectExtension + ")|*" + ProjectStorageService.ProjectExtension;
        }

        public static string RegistrationTitle()
        {
            return "제품 등록";
        }

        public static string RegistrationComputerCode()
        {
            return "컴퓨터 코드";
        }

        public static string RegistrationLicenseKey()
        {
            return "라이선스 키";
        }

        public static string RegistrationCustomerName()
        {
            return "이름";
        }

        public static string RegistrationCompanyName()
        {
            return "회사";
        }

        public static string RegistrationEmail()
        {
            return "이메일";
        }

        public static string RegistrationPurchaseDate()
        {
            return "구입일";
        }

        public static string RegistrationRegisterButton()
        {
            return "등록";
        }

        /// <summary>
        /// Label of the dialog's Cancel button, which closes it without activating.
        /// </summary>
        public static string RegistrationCloseButton()
        {
            return "닫기";
        }
    }
}
