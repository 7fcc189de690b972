#!/usr/bin/env bash
# Stand-in for the installed databases and for an update bundle: the program that installs the
# databases is not part of this repository. Lays out a small installation of the subject Math
# (教科 M) where UpdateData looks for it, and a sample bundle in the given folder.
#   bash layout.sh SCHOOL BUNDLE_FOLDER
# SCHOOL is info.txt's 学校 line: "J" installs below Sysavel, any other letter below SysavelHS.
# The .sdf files are SQLite databases, as the SQL Server Compact stand-in reads them.
set -eu
school=$1
bundle=$2
root=/usr/share                     # ClsDB.GetSysavelRoot() under Mono
if [ "$school" = J ]; then sysroot=Sysavel; else sysroot=SysavelHS; fi
sys=$root/$sysroot
prints=$root/keirinkan/Math         # the prints repository that ClsDB.GetConnectStringKyoka names
rm -rf "$root/Sysavel" "$root/SysavelHS" "$prints"
for kind in 問題 プリント マイプリント 画像集; do
  for d in 0 1 2 3 4 5 6 7 8 9; do mkdir -p "$sys/Math/Math_$kind/${d}000"; done
done
mkdir -p "$prints"

sqlite3 "$sys/Configure.sdf" <<SQL
CREATE TABLE repositories (code nvarchar(20), title nvarchar(50), installed int, question_path nvarchar(200),
  my_question_path nvarchar(200), print_path nvarchar(200), my_print_path nvarchar(200), image_path nvarchar(200));
INSERT INTO repositories VALUES ('Math', '数学', 1, '{root}\\$sysroot\\Math\\Math_問題', '{root}\\$sysroot\\Math\\Math_問題',
  '{root}\\$sysroot\\Math\\Math_プリント', '{root}\\$sysroot\\Math\\Math_マイプリント', '{root}\\$sysroot\\Math\\Math_画像集');
SQL

questions="CREATE TABLE questions (id int PRIMARY KEY, title nvarchar(100), category_code nvarchar(20), my_flg int,
  created datetime, modified datetime, filename nvarchar(100)"
property_values="CREATE TABLE property_values (question_id int, type_id int, value nvarchar(100), created datetime, modified datetime);"
prints_table="CREATE TABLE prints (id int PRIMARY KEY, title nvarchar(100), directory_code nvarchar(20), category_code nvarchar(20),
  template_id int, name_id int, my_flg int, created datetime, modified datetime, filename nvarchar(100), name_col_id int, name_ans_id int);"
print_list="CREATE TABLE print_list (print_id int, sort int, question_id int, created datetime, modified datetime);"
old="'2025-04-01 09:00:00'"
new="'2026-04-01 09:00:00'"

sqlite3 "$sys/Math/Repository.sdf" <<SQL
$questions, uppdate int);
$property_values
CREATE TABLE GridTbl (id int, title nvarchar(100), category_code nvarchar(20), my_flg int, filename nvarchar(100),
  created nvarchar(30), modified nvarchar(30), K1 nvarchar(100), K2 nvarchar(100));
CREATE TABLE series (keyid nvarchar(20), instal int);
INSERT INTO questions VALUES (100001, '二次関数', 'A01', 0, $old, $old, 'q100001.doc', NULL),
                             (100002, '三角比', 'A02', 0, $old, $old, 'q100002.doc', NULL);
INSERT INTO property_values VALUES (100001, 1, '旧', $old, $old), (100001, 2, '旧2', $old, $old);
INSERT INTO GridTbl VALUES (100001, '二次関数', 'A01', 0, 'q100001.doc', $old, $old, '旧', '旧2');
INSERT INTO series VALUES ('X1', 1), ('X2', 0);
SQL
echo old > "$sys/Math/Math_問題/0000/100001-1.doc"
echo old > "$sys/Math/Math_問題/0000/100001-2.doc"

sqlite3 "$prints/Repository.sdf" <<SQL
$prints_table
$print_list
INSERT INTO prints VALUES (10001, '二次関数プリント', 'D1', 'A01', 1, 1, 0, $old, $old, 'p10001.doc', 1, 1);
INSERT INTO print_list VALUES (10001, 1, 100001, $old, $old);
SQL
echo old > "$sys/Math/Math_プリント/0000/10001.doc"

# The bundle: info.txt (UTF-8, as Encoding.Default reads it here), Repository.sdf and the Word files.
mkdir -p "$bundle"
rm -rf "$bundle/Repository.sdf" "$bundle/Math_問題" "$bundle/Math_プリント" "$bundle/log.txt"
printf '学校：%s\n教科：M\n種類：S\n冊子：数学Ⅰ（X1）\n冊子：数学Ⅱ（X2）\n新規：1\n' "$school" > "$bundle/info.txt"
sqlite3 "$bundle/Repository.sdf" <<SQL
$questions);
$property_values
$prints_table
$print_list
INSERT INTO questions VALUES (101005, '二次関数（改）', 'A01', 1, $new, $new, 'q100001.doc'),
                             (102006, 'データの分析', 'A03', 0, $new, $new, 'q200006.doc');
INSERT INTO property_values VALUES (101005, 1, '新', $new, $new), (101005, 7, '無', $new, $new), (102006, 2, '新2', $new, $new);
INSERT INTO prints VALUES (10105, '二次関数プリント（改）', 'D1', 'A01', 2, 2, 1, $new, $new, 'p10001.doc', 2, 2),
                          (10206, 'データの分析プリント', 'D2', 'A03', 1, 1, 0, $new, $new, 'p20006.doc', 1, 1);
INSERT INTO print_list VALUES (10105, 1, 101005, $new, $new), (10105, 2, 102006, $new, $new), (10206, 1, 102006, $new, $new);
SQL
for f in 問題/1000/101005-1 問題/2000/102006-1 プリント/1000/10105 プリント/2000/10206; do
  mkdir -p "$bundle/Math_${f%/*}"
  echo "new ${f##*/}" > "$bundle/Math_$f.doc"
done
