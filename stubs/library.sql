-- The stand-in library's catalogue: stubs/server.py builds library.db from it.
CREATE TABLE books(author TEXT, title TEXT, lang TEXT);
INSERT INTO books VALUES ('Толстой Лев', 'Война и мир', 'ru');
INSERT INTO books VALUES ('Толстой Лев', 'Анна Каренина', 'ru');
INSERT INTO books VALUES ('Достоевский Фёдор', 'Преступление и наказание', 'ru');
INSERT INTO books VALUES ('Булгаков Михаил', 'Мастер и Маргарита', 'ru');
INSERT INTO books VALUES ('Стругацкий Аркадий, Стругацкий Борис', 'Пикник на обочине', 'ru');
INSERT INTO books VALUES ('Ильф Илья, Петров Евгений, Катаев Валентин, Зощенко Михаил', 'Сборник рассказов', 'ru');
INSERT INTO books VALUES ('Пушкин Александр', 'Евгений Онегин', 'ru');
INSERT INTO books VALUES ('Tolkien John', 'The Lord of the Rings', 'en');
INSERT INTO books VALUES ('Orwell George', 'Nineteen Eighty-Four', 'en');
INSERT INTO books VALUES ('Hugo Victor', 'Les Misérables', 'fr');
INSERT INTO books VALUES ('Carroll Lewis', 'AliCe In WonderLand', 'en');
INSERT INTO books VALUES ('Lem Stanisław', 'Solaris', 'pl');
